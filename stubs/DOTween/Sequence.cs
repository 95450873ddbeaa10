// Stand-in for DOTween's Sequence: joined tweens run side by side; it completes when all of them have.
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        internal Sequence() { DOTween.Add(this); }

        /// <summary>
        /// Joined tweens all start together; this stub lacks DOTween's Append and Insert.
        /// </summary>
        public Sequence Join(Tween t)
        {
            t.parent = this;
            tweens.Add(t);
            return this;
        }

        internal override bool Run(float time, float dt)
        {
            foreach (var t in tweens.ToArray()) t.Step(dt);
            return tweens.TrueForAll(t => t.dead);
        }

        internal override void Complete()
        {
            foreach (var t in tweens.ToArray()) if (!t.dead) t.Complete();
            base.Complete();
        }

        internal override void Stop()
        {
            base.Stop();
            foreach (var t in tweens) t.Stop();
        }
    }
}
