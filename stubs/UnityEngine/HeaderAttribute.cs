// Stand-in for Unity's Header attribute: an inspector caption; no effect here.
namespace UnityEngine
{
    public sealed class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
