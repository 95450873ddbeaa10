// Stand-in for Unity's ScrollRect: content moved by Player.Scroll; onValueChanged gets the normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        // Content offsetMin 0 is the bottom (0); moved down by (content height - viewport height) is the top (1);
        // further down is over 1. Heights are sizeDelta.y; a viewport of no size counts as the screen.
        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null) return Vector2.zero;
                var view = viewport != null ? viewport : transform as RectTransform;
                var vs = view != null ? view.sizeDelta : Vector2.zero;
                if (vs.x <= 0) vs.x = Screen.width;
                if (vs.y <= 0) vs.y = Screen.height;
                var room = content.sizeDelta - vs;
                var off = content.offsetMin;
                return new Vector2(room.x > 0 ? -off.x / room.x : 0, room.y > 0 ? -off.y / room.y : 0);
            }
        }

        public float verticalNormalizedPosition => normalizedPosition.y;
    }
}
