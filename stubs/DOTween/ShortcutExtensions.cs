// Stand-in for DOTween's shortcuts on Transform, Image and SpriteRenderer.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
        static float Lerp(float a, float b, float e) => a + (b - a) * e;

        static Tweener To(UnityEngine.Object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            new Tweener(target, d, () => { Vector3 a = get(); return e => set(Lerp(a, end, e)); });

        // One axis of the (local) position; axis is Vector3.right or Vector3.up.
        static Tweener Axis(Transform t, float d, bool local, Vector3 axis, float end) =>
            new Tweener(t, d, () =>
            {
                float a = Vector3.Dot(local ? t.localPosition : t.position, axis);
                return e =>
                {
                    Vector3 p = local ? t.localPosition : t.position;
                    p += axis * (Lerp(a, end, e) - Vector3.Dot(p, axis));
                    if (local) t.localPosition = p; else t.position = p;
                };
            });

        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => To(t, d, () => t.localScale, v => t.localScale = v, end);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => To(t, d, () => t.localPosition, v => t.localPosition = v, end);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d) => Axis(t, d, true, Vector3.right, end);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d) => Axis(t, d, true, Vector3.up, end);
        public static Tweener DOMoveY(this Transform t, float end, float d) => Axis(t, d, false, Vector3.up, end);

        // FastBeyond360: straight from the current angles to the given ones, whole turns included.
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode) => To(t, d, () => t.eulerAngles, v => t.eulerAngles = v, end);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode) =>
            To(t, d, () => t.localEulerAngles, v => t.localEulerAngles = v, end);

        /// <summary>
        /// snapping is ignored here, whereas DOTween rounds the punched values to whole numbers
        /// when it is true.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float d, int vibrato, float elasticity, bool snapping) =>
            Punch(t, punch, d, vibrato, elasticity, () => t.localPosition, v => t.localPosition = v);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato, float elasticity) =>
            Punch(t, punch, d, vibrato, elasticity, () => t.localScale, v => t.localScale = v);

        // Swings toward punch, back past the start (scaled by elasticity), each smaller, and ends at the start.
        static Tweener Punch(Transform t, Vector3 punch, float d, int vibrato, float elasticity, Func<Vector3> get, Action<Vector3> set)
        {
            int n = Math.Max(2, (int)(vibrato * d));
            return new Tweener(t, d, () =>
            {
                Vector3 a = get();
                return e =>
                {
                    if (e >= 1f) { set(a); return; }
                    int k = (int)(e * n);
                    float f = (k % 2 == 0 ? 1f : -elasticity) * (n - k) / n * MathF.Sin((e * n - k) * MathF.PI);
                    set(a + punch * f);
                };
            });
        }

        public static Tweener DOFade(this Image i, float end, float d) =>
            new Tweener(i, d, () => { float a = i.color.a; return e => { Color c = i.color; c.a = Lerp(a, end, e); i.color = c; }; });
        public static Tweener DOFade(this SpriteRenderer r, float end, float d) =>
            new Tweener(r, d, () => { float a = r.color.a; return e => { Color c = r.color; c.a = Lerp(a, end, e); r.color = c; }; });
    }
}
