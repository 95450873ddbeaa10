// Stand-in for Unity's AspectRatioFitter: keeps its mode; lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth }

        public AspectMode aspectMode;
    }
}
