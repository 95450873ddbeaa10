// Stand-in for DOTween's Tween: the base of tweeners and sequences, stepped once a frame.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float delay;
        double elapsed; // double, so that 60 frames make a whole second
        internal Ease ease = Ease.OutQuad;
        internal EaseFunction easeFunction;
        internal Action onComplete, onPlay;
        internal Sequence parent;
        internal bool dead;
        bool started;
        readonly int born = Time.frameCount;

        internal virtual void Begin() { }
        internal abstract bool Run(float time, float dt);
        internal virtual void Stop() => dead = true;

        // One frame; a tween waits for the frame after the one it was made in.
        internal void Step(float dt)
        {
            if (dead || born == Time.frameCount) return;
            if (!ReferenceEquals(target, null) && target == null) { Stop(); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            try
            {
                if (!started) { started = true; Begin(); Call(onPlay); }
                if (Run((float)(elapsed - delay), dt)) { Stop(); Call(onComplete); }
            }
            catch (Exception) { Stop(); } // like DOTween's safe mode: a broken target ends the tween quietly
        }

        public void Kill(bool complete)
        {
            if (complete && !dead) Complete();
            Stop();
        }

        // Jumps to the end, its delay skipped, and calls OnComplete.
        internal virtual void Complete()
        {
            if (!started) { started = true; Begin(); Call(onPlay); }
            Run(float.MaxValue, 0f);
            Stop();
            Call(onComplete);
        }

        static void Call(Action a)
        {
            try { a?.Invoke(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }
}
