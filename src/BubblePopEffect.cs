using System.Collections;
using UnityEngine;

/// <summary>A one-shot particle effect: plays, then removes its object.</summary>
public class BubblePopEffect : MonoBehaviour
{
    [SerializeField] float popTime = 1f;
    [SerializeField] float starFallTime = 2f;

    public void ShowEffect()
    {
        StartCoroutine(PlayAndDestroy(popTime));
    }

    public void ShowStarFallEffect()
    {
        StartCoroutine(PlayAndDestroy(starFallTime));
    }

    IEnumerator PlayAndDestroy(float time)
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (particles != null) particles.Play();
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
