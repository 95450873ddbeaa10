// Stand-in for Unity's Renderer: a drawn component; it draws nothing here.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
    }
}
