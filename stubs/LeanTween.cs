// Small working replacement for LeanTween (stubs/): not LeanTween itself. Value tweens of a float
// or a Color, moved by Time.deltaTime each frame by a behaviour of its own on a hidden GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject owner;
    internal float time, elapsed;
    internal Action<float> update;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, t => callOnUpdate(from + (to - from) * t));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, time, t => callOnUpdate(Color.Lerp(from, to, t)));
    }

    static LTDescr Add(GameObject owner, float time, Action<float> update)
    {
        if (!runner) runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        var tween = new LTDescr { owner = owner, time = time, update = update };
        tweens.Add(tween);
        return tween;
    }

    // A tween ends with its owner; else it reaches its end value, then calls its onComplete.
    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.owner)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float ratio = tween.time > 0 ? Mathf.Min(1, tween.elapsed / tween.time) : 1;
            tween.update(ratio);
            if (ratio >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
