// Stand-in for DOTween's RotateMode: FastBeyond360, straight to the angle, whole turns included (the only mode the game uses).
namespace DG.Tweening
{
    public enum RotateMode { FastBeyond360 }
}
