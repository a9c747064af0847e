// Stand-in for the LeanTween library: value, scale, alpha, alphaCanvas, rotate and rotateY tweens,
// driven over scaled time from the Update of an object that LeanTween makes on first use. Every ease
// runs linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each tween call puts an LTDescr in one shared list and returns it so that setters can be
/// chained. The hidden driver's Update first counts down the delay. On the first frame the tween
/// runs, begin captures the start value. After that, each frame applies the elapsed share of time,
/// clamped to 0..1. At 1 the tween is removed and then onComplete is called.
/// </summary>
public enum LeanTweenType { easeInOutQuad, easeInQuint, easeOutBack, easeOutQuint, easeSpring }

public class LTDescr
{
    internal GameObject gameObject;
    internal float time, passed;
    internal bool started;
    internal Func<Action<float>> begin;
    internal Action<float> apply, onUpdate;
    internal Action onStart, onComplete;
    public float delay;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { return this; }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;

    static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> begin)
    {
        if (!driver)
        {
            driver = new GameObject("~LeanTween").AddComponent<LeanTween>();
            DontDestroyOnLoad(driver);
        }
        var tween = new LTDescr { gameObject = gameObject, time = time, begin = begin };
        tweens.Add(tween);
        return tween;
    }

    static Func<Action<float>> Between(float from, float to, Action<float> set)
    {
        return () => f => set(from + (to - from) * f);
    }

    public static LTDescr value(float from, float to, float time) { return value(null, from, to, time); }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = null;
        tween = Add(gameObject, time, Between(from, to, v => tween.onUpdate?.Invoke(v)));
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => { Vector3 from = t.localScale; return f => t.localScale = Vector3.Lerp(from, to, f); });
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return scale(rectTransform.gameObject, to, time); }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => { Vector3 from = t.eulerAngles; return f => t.eulerAngles = Vector3.Lerp(from, to, f); });
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.eulerAngles;
            return f => t.eulerAngles = new Vector3(from.x, Mathf.Lerp(from.y, to, f), from.z);
        });
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Material m = gameObject.GetComponent<Renderer>().material;
        return Add(gameObject, time, () => Between(m.color.a, to, a => m.color.a = a)());
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Add(group.gameObject, time, () => Between(group.alpha, to, a => group.alpha = a)());
    }

    public static bool isTweening(GameObject gameObject) { return tweens.Any(t => t.gameObject == gameObject && t.gameObject); }

    public static void cancelAll() { tweens.Clear(); }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (!ReferenceEquals(tween.gameObject, null) && !tween.gameObject) { tweens.Remove(tween); continue; }
            if (tween.delay > 0) { tween.delay -= Time.deltaTime; continue; }
            if (!tween.started)
            {
                tween.started = true;
                tween.apply = tween.begin();
                tween.onStart?.Invoke();
            }
            tween.passed += Time.deltaTime;
            float f = tween.time > 0 ? Mathf.Clamp01(tween.passed / tween.time) : 1;
            tween.apply(f);
            if (f >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
