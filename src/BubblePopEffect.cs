/*
 * Plays the ParticleSystem on this same object, then destroys the whole object: one second later
 * for a pop, two for a star fall.
 */
using System.Collections;
using UnityEngine;

/// <summary>A one-shot particle effect: plays, then removes its object.</summary>
public class BubblePopEffect : MonoBehaviour
{
    public void ShowEffect()
    {
        StartCoroutine(PlayAndDestroy(1f));
    }

    public void ShowStarFallEffect()
    {
        StartCoroutine(PlayAndDestroy(2f));
    }

    IEnumerator PlayAndDestroy(float time)
    {
        GetComponent<ParticleSystem>().Play();
        // The wait is a fixed time, not read from the particle system's own duration.
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
