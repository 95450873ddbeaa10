// Stand-in for Unity's ScrollRect: content moved by Player.Scroll; onValueChanged gets the normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

        // Content offsetMin 0 is the bottom (0); moved down by (content height - viewport height) is the top (1);
        // further down is over 1. Heights are sizeDelta.y.
        public Vector2 normalizedPosition
        {
            get
            {
                var room = content.sizeDelta - viewport.sizeDelta;
                var off = content.offsetMin;
                return new Vector2(room.x > 0 ? -off.x / room.x : 0, room.y > 0 ? -off.y / room.y : 0);
            }
        }
    }
}
