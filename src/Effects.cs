using UnityEngine;

/// <summary>The Game scene's effect prefabs and the win flash, set in the scene.</summary>
public class Effects : MonoBehaviour
{
    // Prefabs with a ParticleSystem and a BubblePopEffect.
    public GameObject StarFallEffect;
    public GameObject BubblePopEffect;
    // Prefabs put on the failing ball and on the stars at the end of a win.
    public GameObject hitWallEffect;
    public GameObject starAndDotOnWinEffect;
    // Scene object (inactive, with a SpriteRenderer) that grows and fades on a win.
    public GameObject StarToBiggerAndFadeOnWin;
}
