// Stand-in for Unity's Input, Touch and TouchPhase: the touches of this frame, fed by Player.Touch; mouse presses by Player.Click.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        internal static Touch? next;
        internal static Vector2? click;

        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        // The frame's input step: this frame's touches, and OnMouseDown for a pending click.
        internal static void BeginFrame()
        {
            current = next.HasValue ? new[] { next.Value } : new Touch[0];
            if (click.HasValue)
            {
                var pixel = click.Value;
                click = null;
                var col = Physics2D.TopmostAt(pixel);
                if (col != null)
                    foreach (var c in col.gameObject.comps.ToArray()) if (c is MonoBehaviour mb && mb.onEnabled) Engine.Send(mb, "OnMouseDown");
            }
        }

        internal static void Clear() { next = null; current = new Touch[0]; }

        internal static void Reset() { Clear(); click = null; }
    }
}
