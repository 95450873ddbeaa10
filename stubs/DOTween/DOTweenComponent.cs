// Stand-in for DOTween's hidden DOTweenComponent: advances the tweens once a frame.
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }
}
