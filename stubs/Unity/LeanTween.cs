// Stand-in for the LeanTween tweening library: tweens of values, transforms and colours that the
// frame loop advances (after Update, by scaled time), finishing exactly at their target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The library's LeanTweenType has many more members than these ten, among them notUsed,
/// easeOutQuad, easeInCubic, punch and easeShake, so code that names one of those does not compile
/// against this stub.
/// </summary>
public enum LeanTweenType
{
    linear, easeInQuad, easeInOutQuad, easeInOutCubic, easeOutQuart, easeOutSine,
    easeInExpo, easeOutExpo, easeInOutExpo, easeInOutElastic
}

/// <summary>
/// One running tween. Values are up to four floats interpolated from start to end; the start of a
/// transform or colour tween is read when it begins (after its delay).
/// </summary>
public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget;
    internal float time, delay, passed;
    internal float[] from = new float[4], to = new float[4], end = new float[4];
    internal Func<float[]> start;          // reads the start value, or null when given
    internal Func<float[], float[]> aim;   // adjusts the interpolation end to the start (angles)
    internal Action<float[]> apply;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool pingPong, backward, started, done;
    internal int loops;                    // ping-pong round trips or plays; <= 0 means endless
    internal int legs;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;
    internal Action<Vector2> onUpdateVector2;
    internal Action<Vector3> onUpdateVector3;
    internal Action onComplete;
    internal bool repeat;

    /// <summary>
    /// This stub's LTDescr has only these setters. The library's others, such as
    /// setIgnoreTimeScale, setLoopClamp, setLoopOnce and setOnCompleteParam, are missing here.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector2> onUpdate) { onUpdateVector2 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdateColor(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// <summary>Out and back forever.</summary>
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    /// <summary>Out and back <paramref name="loops"/> times (each trip takes twice the time), ending at the start; 0 or less is endless.</summary>
    public LTDescr setLoopPingPong(int loops) { pingPong = true; repeat = false; this.loops = loops; return this; }
    /// <summary>Plays <paramref name="repeat"/> times from the start; -1 (or 0) is endless.</summary>
    public LTDescr setRepeat(int repeat) { this.repeat = true; pingPong = false; loops = repeat; return this; }

    internal bool Alive { get { return !done && (!hasTarget || target); } }

    /// <summary>Advances by dt; true when the tween has ended.</summary>
    internal bool Tick(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (start != null) from = start();
            if (aim != null) to = aim(from);
        }
        passed += dt;
        while (time <= 0f || passed >= time)
        {
            passed = time <= 0f ? 0f : passed - time;
            if (pingPong)
            {
                legs++;
                backward = !backward;
                if ((loops > 0 && legs >= 2 * loops) || time <= 0f) { Set(from); return true; }
            }
            else if (repeat)
            {
                legs++;
                if ((loops > 0 && legs >= loops) || time <= 0f) { Set(end); return true; }
            }
            else { Set(end); return true; }
        }
        float r = LeanTween.Ease(ease, backward ? 1f - passed / time : passed / time);
        var v = new float[4];
        for (int i = 0; i < 4; i++) v[i] = from[i] + (to[i] - from[i]) * r;
        Set(v);
        return false;
    }

    void Set(float[] v)
    {
        apply?.Invoke(v);
        onUpdateFloat?.Invoke(v[0]);
        onUpdateColor?.Invoke(new Color(v[0], v[1], v[2], v[3]));
        onUpdateVector2?.Invoke(new Vector2(v[0], v[1]));
        onUpdateVector3?.Invoke(new Vector3(v[0], v[1], v[2]));
    }
}

/// <summary>
/// The tween engine. Tweens advance on Engine.Updated by scaled time and are cleared on
/// Engine.ResetHooks; a tween whose GameObject is destroyed stops. Nothing for the host to call.
/// </summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.Updated += Update;
        Engine.ResetHooks += () => tweens.Clear();
    }

    static void Update(float dt)
    {
        foreach (LTDescr t in tweens.ToList())
        {
            if (!tweens.Contains(t)) continue;
            if (!t.Alive) { tweens.Remove(t); continue; }
            bool ended;
            try { ended = t.Tick(dt); }
            catch (Exception ex) { Engine.Report(ex); ended = false; }
            if (!ended) continue;
            t.done = true;
            tweens.Remove(t);
            if (t.onComplete != null)
            {
                try { t.onComplete(); } catch (Exception ex) { Engine.Report(ex); }
            }
        }
    }

    /// <summary>Reserves room for tweens in the original; nothing to do here.</summary>
    public static void init(int maxSimultaneousTweens) { }

    /// <summary>True while a tween on the object runs (or waits on its delay); with no object, while any tween does.</summary>
    public static bool isTweening(GameObject gameObject = null)
    {
        if (ReferenceEquals(gameObject, null)) return tweens.Any(t => t.Alive);
        return tweens.Any(t => t.Alive && ReferenceEquals(t.target, gameObject));
    }

    /// <summary>Stops every tween on the object without completing it.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr t in tweens.Where(t => ReferenceEquals(t.target, gameObject)).ToList()) { t.done = true; tweens.Remove(t); }
    }

    /// <summary>Stops every tween; with callComplete their onComplete callbacks run.</summary>
    public static void cancelAll(bool callComplete)
    {
        List<LTDescr> all = tweens.ToList();
        tweens.Clear();
        foreach (LTDescr t in all)
        {
            t.done = true;
            if (callComplete && t.onComplete != null)
            {
                try { t.onComplete(); } catch (Exception ex) { Engine.Report(ex); }
            }
        }
    }

    // ---- values ----
    public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Make(gameObject, time, F(from), F(to), null, null); }
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time) { return Make(gameObject, time, F(from), F(to), null, null); }
    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) { return Make(gameObject, time, F(from), F(to), null, null); }
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) { return Make(gameObject, time, F(from), F(to), null, null); }

    // ---- position ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.position), F(to), v => t.position = V3(v));
    }
    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.position), F(new Vector3(to.x, to.y, t.position.z)), v => t.position = V3(v));
    }
    /// <summary>A RectTransform moves in its parent's space (its anchored position).</summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        // This stub tweens localPosition. LeanTween instead moves a RectTransform by tweening its
        // anchoredPosition3D.
        return Add(rectTransform.gameObject, time, () => F(rectTransform.localPosition), F(to), v => rectTransform.localPosition = V3(v));
    }
    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.position.x), F(to), v => t.position = new Vector3(v[0], t.position.y, t.position.z));
    }
    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.position.y), F(to), v => t.position = new Vector3(t.position.x, v[0], t.position.z));
    }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.localPosition.y), F(to), v => t.localPosition = new Vector3(t.localPosition.x, v[0], t.localPosition.z));
    }

    // ---- scale ----
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.localScale), F(to), v => t.localScale = V3(v));
    }
    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return scale(rectTransform.gameObject, to, time); }
    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.localScale.y), F(to), v => t.localScale = new Vector3(t.localScale.x, v[0], t.localScale.z));
    }

    // ---- rotation (Euler angles, the short way round, ending exactly at the target) ----
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.eulerAngles), F(to), v => t.eulerAngles = V3(v), Angles);
    }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.localEulerAngles), F(to), v => t.localEulerAngles = V3(v), Angles);
    }
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => F(t.localEulerAngles.z), F(to),
            v => { Vector3 e = t.localEulerAngles; t.localEulerAngles = new Vector3(e.x, e.y, v[0]); }, Angles);
    }
    /// <summary>Turns by <paramref name="degrees"/> about a local axis.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float degrees, float time)
    {
        Transform t = gameObject.transform;
        Quaternion origin = t.localRotation;
        return Add(gameObject, time, () => { origin = t.localRotation; return F(0f); }, F(degrees),
            v => t.localRotation = origin * Quaternion.AngleAxis(v[0], axis));
    }
    public static LTDescr rotateAround(RectTransform rectTransform, Vector3 axis, float degrees, float time)
    {
        return rotateAround(rectTransform.gameObject, axis, degrees, time);
    }

    // ---- colour: any component on the object with a Color "color" property (sprites, images, texts) ----
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var targets = ColorAccess(gameObject);
        return Add(gameObject, time, () => F(ColorOf(gameObject).a), F(to),
            v => targets.ForEach(c => { Color k = c.Get(); k.a = v[0]; c.Set(k); }));
    }
    public static LTDescr alpha(RectTransform rectTransform, float to, float time) { return alpha(rectTransform.gameObject, to, time); }
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var targets = ColorAccess(gameObject);
        return Add(gameObject, time, () => F(ColorOf(gameObject)), F(to), v => targets.ForEach(c => c.Set(new Color(v[0], v[1], v[2], v[3]))));
    }
    public static LTDescr color(RectTransform rectTransform, Color to, float time) { return color(rectTransform.gameObject, to, time); }

    // ---- internals ----
    static LTDescr Make(GameObject gameObject, float time, float[] from, float[] to, Func<float[]> start, Action<float[]> apply)
    {
        var d = new LTDescr { target = gameObject, hasTarget = !ReferenceEquals(gameObject, null), time = time, from = from, to = to, end = to, start = start, apply = apply };
        tweens.Add(d);
        return d;
    }
    static LTDescr Add(GameObject gameObject, float time, Func<float[]> start, float[] to, Action<float[]> apply, Func<float[], float[], float[]> aim = null)
    {
        LTDescr d = Make(gameObject, time, new float[4], to, start, apply);
        if (aim != null) d.aim = f => aim(f, to);
        return d;
    }

    static float[] Angles(float[] from, float[] to)
    {
        var r = new float[4];
        for (int i = 0; i < 4; i++) r[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
        return r;
    }

    static float[] F(float a) { return new[] { a, 0f, 0f, 0f }; }
    static float[] F(Vector2 v) { return new[] { v.x, v.y, 0f, 0f }; }
    static float[] F(Vector3 v) { return new[] { v.x, v.y, v.z, 0f }; }
    static float[] F(Color c) { return new[] { c.r, c.g, c.b, c.a }; }
    static Vector3 V3(float[] v) { return new Vector3(v[0], v[1], v[2]); }

    sealed class ColorProp
    {
        public Component owner; public PropertyInfo prop;
        public Color Get() { return owner ? (Color)prop.GetValue(owner) : Color.clear; }
        public void Set(Color c) { if (owner) prop.SetValue(owner, c); }
    }

    static List<ColorProp> ColorAccess(GameObject gameObject)
    {
        var list = new List<ColorProp>();
        foreach (Component c in gameObject.GetComponents<Component>())
        {
            PropertyInfo p = c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == "color" && x.PropertyType == typeof(Color) && x.CanRead && x.CanWrite);
            if (p != null) list.Add(new ColorProp { owner = c, prop = p });
        }
        return list;
    }
    static Color ColorOf(GameObject gameObject)
    {
        ColorProp c = ColorAccess(gameObject).FirstOrDefault();
        return c == null ? Color.white : c.Get();
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        t = Mathf.Clamp01(t);
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * Mathf.Pow(1f - t, 3f);
            case LeanTweenType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeInOutExpo:
                if (t == 0f || t == 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case LeanTweenType.easeInOutElastic:
                if (t == 0f || t == 1f) return t;
                float k = 2f * Mathf.PI / 4.5f;
                return t < 0.5f
                    ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * k)) / 2f
                    : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * k) / 2f + 1f;
            default: return t;
        }
    }
}
