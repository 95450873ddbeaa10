// Stand-in for DOTween's RotateMode (Fast: the shortest way; FastBeyond360: straight to the angle, past 360).
namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360 }
}
