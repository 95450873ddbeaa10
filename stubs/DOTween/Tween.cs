// Stand-in for DOTween's Tween: the base of tweeners and sequences, stepped once a frame.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay;
        double elapsed; // double, so that 60 frames make a whole second
        internal Ease ease = Ease.OutQuad;
        internal EaseFunction easeFunction;
        internal Action onComplete, onPlay;
        internal Sequence parent;
        internal bool started, dead;
        readonly int born = Time.frameCount;

        internal Tween() { }

        internal abstract void Begin();
        internal abstract bool Run(float time, float dt);
        internal abstract void JumpToEnd();
        internal virtual void Stop() => dead = true;

        bool Lost => !ReferenceEquals(target, null) && target == null;

        // One frame; a tween waits for the frame after the one it was made in.
        internal void Step(float dt)
        {
            if (dead || born == Time.frameCount) return;
            if (Lost) { Stop(); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            try
            {
                if (!started) { started = true; Begin(); Call(onPlay); }
                if (!dead && Run((float)(elapsed - delay), dt)) Finish();
            }
            catch (Exception) { Stop(); } // like DOTween's safe mode: a broken target ends the tween quietly
        }

        public void Kill(bool complete = false)
        {
            if (dead) return;
            if (!complete || Lost) { Stop(); return; }
            try { if (!started) { started = true; Begin(); } JumpToEnd(); }
            catch (Exception) { }
            Finish();
        }

        void Finish() { Stop(); Call(onComplete); }

        static void Call(Action a)
        {
            try { a?.Invoke(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }
}
