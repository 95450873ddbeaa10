// Stand-in for DOTween's TweenSettingsExtensions: chained setters that return the tween's own type.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Unlike DOTween, this keeps any custom EaseFunction set earlier, and that function then
        /// still wins.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, EaseFunction ease) where T : Tween { t.easeFunction = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, Action action) where T : Tween { t.onPlay = action; return t; }
    }
}
