// Stand-in for Unity's Button: onClick, raised by Player.Tap when the button is active, enabled and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
