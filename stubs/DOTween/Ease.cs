// Stand-in for DOTween's Ease: the eases the game names, plus OutQuad, DOTween's default.
namespace DG.Tweening
{
    public enum Ease { InSine, OutSine, OutQuad, InCubic, OutCubic, InQuint, OutQuint, OutExpo }
}
