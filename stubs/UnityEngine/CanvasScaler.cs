// Stand-in for Unity's CanvasScaler: keeps its match setting; scales nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(1080, 1920);
    }
}
