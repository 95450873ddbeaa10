// Stand-in for DOTween's DOTween class: To, Sequence, and the list of running tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration) =>
            new Tweener(null, duration, () => { Vector2 a = getter(); return e => setter(a + (endValue - a) * e); });

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                if (!ReferenceEquals(updater, null)) tweens.Clear(); // the engine was reset
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray()) if (t.parent == null) t.Step(Time.deltaTime);
            tweens.RemoveAll(t => t.dead || t.parent != null);
        }
    }
}
