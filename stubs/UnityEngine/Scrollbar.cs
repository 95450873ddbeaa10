// Stand-in for Unity's Scrollbar: value 0..1; setting a new value raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        float current;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp01(value);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public float size = 0.2f;
    }
}
