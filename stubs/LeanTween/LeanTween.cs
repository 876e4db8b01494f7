// Stand-in for the LeanTween library: each tween moves its value from the current one to the end
// value over time (scaled game time, after its delay, through its easing) and then calls its
// completion callback. Tweens run from a hidden runner object on the stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal GameObject m_target;
    internal float m_time;
    internal float m_delay;
    internal float m_passed;
    internal int m_loops = 1;
    internal bool m_pingPong;
    internal bool m_forward = true;
    internal Func<Action<float>> m_start;
    internal Action<float> m_apply;
    internal Func<float, float> m_ease = t => t;
    internal Action m_onComplete;

    public LTDescr setDelay(float delay)
    {
        m_delay = delay;
        return this;
    }

    public LTDescr setEase(AnimationCurve curve)
    {
        m_ease = curve.Evaluate;
        return this;
    }

    public LTDescr setEaseInSine() { m_ease = t => 1f - Mathf.Cos(t * Mathf.PI / 2f); return this; }
    public LTDescr setEaseOutSine() { m_ease = t => Mathf.Sin(t * Mathf.PI / 2f); return this; }
    public LTDescr setEaseInOutSine() { m_ease = t => -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f; return this; }
    public LTDescr setEaseInOutQuad() { m_ease = t => t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f; return this; }
    public LTDescr setEaseInCubic() { m_ease = t => t * t * t; return this; }
    public LTDescr setEaseOutCubic() { m_ease = t => 1f - Mathf.Pow(1f - t, 3f); return this; }
    public LTDescr setEaseInOutCubic() { m_ease = t => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f; return this; }
    public LTDescr setEaseInCirc() { m_ease = t => 1f - Mathf.Sqrt(1f - t * t); return this; }
    public LTDescr setEaseOutCirc() { m_ease = t => Mathf.Sqrt(1f - Mathf.Pow(t - 1f, 2f)); return this; }
    public LTDescr setEaseOutBounce() { m_ease = Bounce; return this; }
    public LTDescr setEaseInBounce() { m_ease = t => 1f - Bounce(1f - t); return this; }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
        if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
        return n * (t -= 2.625f / d) * t + 0.984375f;
    }

    /// <summary>There and back the given count of times; without a count, for ever.</summary>
    public LTDescr setLoopPingPong(int loops = -1)
    {
        m_pingPong = true;
        m_loops = loops < 0 ? -1 : loops * 2;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    internal bool m_ended;

    /// <summary>Applies the tween at once for the time passed; a tween that ends there is over.</summary>
    public LTDescr updateNow()
    {
        if (m_delay <= 0f && !m_ended)
            m_ended = !Step(0f);
        return this;
    }

    /// <summary>Advances the tween; false once it has ended.</summary>
    internal bool Step(float dt)
    {
        if (m_delay > 0f)
        {
            m_delay -= dt;
            if (m_delay > 0f)
                return true;
            dt = -m_delay;
        }
        if (m_apply == null)
            m_apply = m_start();
        m_passed += dt;
        float t = m_time <= 0f ? 1f : Mathf.Clamp01(m_passed / m_time);
        m_apply(m_ease(m_forward ? t : 1f - t));
        if (t < 1f)
            return true;
        if (m_loops > 0)
            m_loops--;
        if (m_loops == 0 || !m_pingPong)
        {
            m_onComplete?.Invoke();
            return false;
        }
        m_forward = !m_forward;
        m_passed = 0f;
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    static LeanTweenRunner s_runner;

    internal sealed class LeanTweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (LTDescr tween in s_tweens.ToArray())
            {
                if (!s_tweens.Contains(tween))
                    continue;
                if (tween.m_target == null || tween.m_ended || !tween.Step(Time.deltaTime))
                    s_tweens.Remove(tween);
            }
        }
    }

    /// <summary>
    /// Any number of tweens may run here, where LeanTween has a fixed count of slots and reports an
    /// error once they are all used.
    /// </summary>
    static LTDescr Add(GameObject target, float time, Func<Action<float>> start)
    {
        if (s_runner == null)
        {
            s_tweens.Clear();
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_runner = go.AddComponent<LeanTweenRunner>();
        }
        var tween = new LTDescr { m_target = target, m_time = time, m_start = start };
        s_tweens.Add(tween);
        return tween;
    }

    static Action<float> Lerp(Func<float> get, Action<float> set, float to)
    {
        float from = get();
        return t => set(from + (to - from) * t);
    }

    static Action<float> Lerp(Func<Vector3> get, Action<Vector3> set, Vector3 to)
    {
        Vector3 from = get();
        return t => set(from + (to - from) * t);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.position, v => tr.position = v, to));
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.position.x, x => tr.position = new Vector3(x, tr.position.y, tr.position.z), to));
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.position.y, y => tr.position = new Vector3(tr.position.x, y, tr.position.z), to));
    }

    /// <summary>A UI element's y inside its parent (the anchored position, which the stand-in keeps
    /// as the local position).</summary>
    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        return moveLocalY(rect.gameObject, to, time);
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.localPosition, v => tr.localPosition = v, to));
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.localPosition.x, x => tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z), to));
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.localPosition.y, y => tr.localPosition = new Vector3(tr.localPosition.x, y, tr.localPosition.z), to));
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.localScale, v => tr.localScale = v, to));
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => Lerp(() => tr.localScale.y, y => tr.localScale = new Vector3(tr.localScale.x, y, tr.localScale.z), to));
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Add(group.gameObject, time, () => Lerp(() => group.alpha, a => group.alpha = a, to));
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            var sprite = go.GetComponent<SpriteRenderer>();
            var graphic = go.GetComponent<Graphic>();
            return Lerp(() => sprite != null ? sprite.color.a : graphic != null ? graphic.color.a : 1f, a =>
            {
                if (sprite != null)
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
                if (graphic != null)
                    graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, a);
            }, to);
        });
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        return Add(go, time, () =>
        {
            var sprite = go.GetComponent<SpriteRenderer>();
            var graphic = go.GetComponent<Graphic>();
            Color from = sprite != null ? sprite.color : graphic != null ? graphic.color : to;
            return t =>
            {
                Color c = Color.Lerp(from, to, t);
                if (sprite != null)
                    sprite.color = c;
                if (graphic != null)
                    graphic.color = c;
            };
        });
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        return color(rectTrans.gameObject, to, time);
    }

    public static LTDescr size(RectTransform rectTrans, Vector2 to, float time)
    {
        return Add(rectTrans.gameObject, time, () => Lerp(() => (Vector3)rectTrans.sizeDelta, v => rectTrans.sizeDelta = v, to));
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, () => t => callback(from + (to - from) * t));
    }

    public static void cancel(GameObject go)
    {
        s_tweens.RemoveAll(t => t.m_target == go);
    }
}
