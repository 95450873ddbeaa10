// Stand-in for Unity's Renderer: a drawn component that can be switched off; it draws nothing here.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }
}
