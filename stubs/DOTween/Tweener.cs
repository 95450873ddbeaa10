// Stand-in for DOTween's Tweener: one value from its start (read when the delay ends) to its end.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            DOTween.Add(this);
        }

        internal override void Begin() => apply = setup();

        internal override bool Run(float time, float dt)
        {
            float p = duration > 0 ? Math.Min(1f, time / duration) : 1f;
            apply(Eased(p, Math.Min(time, duration)));
            return p >= 1f;
        }

        float Eased(float p, float time)
        {
            if (easeFunction != null) return easeFunction(time, duration, 1.70158f, 0f);
            float q = 1f - p;
            switch (ease)
            {
                case Ease.InSine: return 1f - MathF.Cos(p * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2f);
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1f - q * q * q;
                case Ease.InQuint: return p * p * p * p * p;
                case Ease.OutQuint: return 1f - q * q * q * q * q;
                case Ease.OutExpo: return p >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * p);
                // Any other ease falls back to OutQuad here; DOTween gives each its own curve.
                default: return 1f - q * q;
            }
        }
    }
}
