// Stand-in for Easy Mobile's IAPProduct: a store product, known by its name.
namespace EasyMobile
{
    public class IAPProduct
    {
        public string Name { get; set; }
    }
}
