// Stand-in for LeanTween: move along a bezier path, scale, and the hidden object that advances them once a frame.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween updater;

    public static LTDescr move(GameObject gameObject, Vector3[] path, float time) => Add(new LTDescr(gameObject, time, path, Vector3.zero));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(new LTDescr(gameObject, time, null, to));

    static LTDescr Add(LTDescr d)
    {
        if (updater == null)
        {
            if (!ReferenceEquals(updater, null)) tweens.Clear(); // the engine was reset
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            updater = go.AddComponent<LeanTween>();
        }
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (var d in tweens.ToArray()) d.Step(Time.deltaTime);
        tweens.RemoveAll(d => d.done);
    }
}
