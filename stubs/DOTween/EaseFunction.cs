// Stand-in for DOTween's EaseFunction: a custom ease, given the elapsed time and the duration, returns 0..1.
namespace DG.Tweening
{
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);
}
