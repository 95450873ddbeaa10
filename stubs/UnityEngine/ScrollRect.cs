// Stand-in for Unity's ScrollRect with its default elastic movement, vertical: Player.Scroll drags the content
// and lets go. Past an end the content moves only by a damped part of the excess, then springs back to that end
// over the next frames; onValueChanged gets the normalized position on each move.
using System;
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

        // How far the content's bottom edge y lies beyond the end it passed (0 within the bounds).
        float Excess(float y)
        {
            float room = Math.Max(0, content.sizeDelta.y - viewport.sizeDelta.y);
            return y > 0 ? y : y < -room ? y + room : 0;
        }

        internal void Drag(float dy)
        {
            float y = content.offsetMin.y + dy, over = Excess(y), view = viewport.sizeDelta.y;
            // The rubber band: the excess is damped and never reaches one viewport height.
            if (over != 0) dy -= over - (1 - 1 / (Math.Abs(over) * 0.55f / view + 1)) * view * Math.Sign(over);
            Move(dy);
        }

        // After the release: a quarter of the excess back each frame, the last pixel at once.
        void Update()
        {
            float over = Excess(content.offsetMin.y);
            if (over != 0) Move(Math.Abs(over) < 1 ? -over : -over / 4);
        }

        void Move(float dy)
        {
            content.anchoredPosition += new Vector2(0, dy);
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
