// Stand-in for iTween: each tween is an iTween component on its target, run on the engine's frames; only the calls the game makes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drops a trailing argument that has no partner and still returns a table; the real iTween.Hash
/// logs an error and returns null when given an odd number of arguments.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch
    }
    public enum LoopType { none, loop, pingPong }

    Hashtable args;
    string type, method;
    float time, delay, wait, elapsed;
    bool ignore, local, relative, begun, running, stopped, reverse;
    int prop; // 0 position, 1 localScale, 2 Euler rotation
    EaseType ease;
    LoopType loop;
    Vector3 from, to, origin, applied, last;
    Component[] paints;
    Color[] starts, ends;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", "scale"); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    public static void Stop(GameObject target) { Stop(target, ""); }
    public static void Stop(GameObject target, string type)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>())
            if ((t.type + t.method).StartsWith(type, System.StringComparison.OrdinalIgnoreCase)) t.Dispose();
    }

    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        // Catmull-Rom through the points, the ends mirrored (or wrapped when the path is closed), equal share per section.
        int n = path.Length, sections = n - 1;
        Vector3[] p = new Vector3[n + 2];
        for (int k = 0; k < n; k++) p[k + 1] = path[k].position;
        bool closed = p[1] == p[n];
        p[0] = closed ? p[n - 1] : 2f * p[1] - p[2];
        p[n + 1] = closed ? p[2] : 2f * p[n] - p[n - 1];
        int i = Mathf.Clamp(Mathf.FloorToInt(percent * sections), 0, sections - 1);
        float u = percent * sections - i;
        Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
        target.transform.position = 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
    }

    static void Launch(GameObject target, Hashtable source, string type, string method)
    {
        if (target == null) return;
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in source)
            a[e.Key is string k ? k.ToLowerInvariant() : e.Key] = e.Value is int i ? (float)i : e.Value is double d ? (float)d : e.Value;
        iTween t = target.AddComponent<iTween>();
        t.args = a;
        t.type = type;
        t.method = method;
        t.time = a["time"] is float f ? f : 1f;
        t.delay = a["delay"] is float w ? w : 0f;
        t.ignore = a["ignoretimescale"] is bool b && b;
        t.relative = method == "by" || type == "punch";
        t.local = t.relative || a["islocal"] is bool l && l;
        t.prop = type == "scale" || method == "scale" ? 1 : type == "rotate" ? 2 : 0;
        t.ease = Parse(a["easetype"], EaseType.easeOutExpo);
        t.loop = Parse(a["looptype"], LoopType.none);
    }

    static T Parse<T>(object value, T fallback) where T : struct
    {
        return value is T v ? v : value is string s && System.Enum.TryParse(s, true, out T parsed) ? parsed : fallback;
    }

    void Update()
    {
        if (stopped) return;
        float dt = ignore ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            if ((wait += dt) < delay - 1e-4f) return;
            running = true;
            elapsed = 0f;
            if (!begun) Begin();
            if (stopped) return;
        }
        else elapsed += dt;
        float p = time > 0f ? elapsed / time : 1f;
        if (p > 0.9999f) p = 1f;
        Apply(reverse ? 1f - p : p);
        if (stopped) return;
        if (type != "value") Send("onupdate", args["onupdateparams"]);
        if (p < 1f || stopped) return;
        if (loop == LoopType.none)
        {
            Dispose();
            Send("oncomplete", args["oncompleteparams"]);
        }
        else
        {
            reverse ^= loop == LoopType.pingPong;
            running = false;
            wait = 0f;
        }
    }

    void Begin()
    {
        begun = true;
        // iTween's conflict check: an identical running tween drops this one; a different one of the same kind is replaced.
        foreach (iTween t in GetComponents<iTween>())
        {
            if (t == this || !t.begun || t.stopped || t.type != type || t.method != method || type == "value") continue;
            if (Same(t.args)) { Dispose(); return; }
            t.Dispose();
        }
        if (type == "color")
        {
            List<Component> list = new List<Component>();
            foreach (Component c in GetComponentsInChildren<Component>(true))
                if (c is SpriteRenderer || c is Graphic) list.Add(c);
            paints = list.ToArray();
            starts = new Color[paints.Length];
            ends = new Color[paints.Length];
            for (int i = 0; i < paints.Length; i++)
            {
                Color s = paints[i] is SpriteRenderer sr ? sr.color : ((Graphic)paints[i]).color, e = args["color"] is Color k ? k : s;
                if (args["r"] is float r) e.r = r;
                if (args["g"] is float g) e.g = g;
                if (args["b"] is float bl) e.b = bl;
                if (args["a"] is float al) e.a = al;
                starts[i] = s;
                ends[i] = e;
            }
        }
        else if (type != "value")
        {
            Vector3 cur = Get();
            if (relative)
            {
                origin = last = cur;
                applied = Vector3.zero;
                to = Target("amount", Vector3.zero);
                if (prop == 2) to *= 360f;
                else if (prop == 0) to = transform.localRotation * to;
            }
            else
            {
                from = cur;
                to = Target(prop == 0 ? "position" : prop == 1 ? "scale" : "rotation", cur);
                if (method == "from") { from = to; to = cur; Set(from); }
                if (prop == 2) to = from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
            }
        }
    }

    bool Same(Hashtable other)
    {
        if (other.Count != args.Count) return false;
        foreach (DictionaryEntry e in args)
            if (!other.ContainsKey(e.Key) || !Equals(other[e.Key], e.Value)) return false;
        return true;
    }

    // A Vector3 or Transform value, then single axes; any other type (a Vector2) leaves the value as it is.
    Vector3 Target(string key, Vector3 v)
    {
        object o = args[key];
        if (o is Transform t) v = prop == 0 ? t.position : prop == 1 ? t.localScale : t.eulerAngles;
        else if (o is Vector3 w) v = w;
        if (args["x"] is float x) v.x = x;
        if (args["y"] is float y) v.y = y;
        if (args["z"] is float z) v.z = z;
        return v;
    }

    Vector3 Get()
    {
        Transform t = transform;
        return prop == 1 ? t.localScale : prop == 2 ? (local ? t.localEulerAngles : t.eulerAngles) : local ? t.localPosition : t.position;
    }

    void Set(Vector3 v)
    {
        Transform t = transform;
        if (prop == 1) t.localScale = v;
        else if (prop == 2) { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }
        else if (local) t.localPosition = v;
        else t.position = v;
    }

    void Apply(float p)
    {
        float e = type == "punch" ? Punch(p) : p >= 1f ? 1f : p <= 0f ? 0f : Ease(ease, p);
        if (type == "value") Send("onupdate", Value(e));
        else if (type == "color")
        {
            for (int i = 0; i < paints.Length; i++)
            {
                Color c = Color.LerpUnclamped(starts[i], ends[i], e);
                if (paints[i] is SpriteRenderer sr) sr.color = c; else ((Graphic)paints[i]).color = c;
            }
        }
        else if (relative)
        {
            // Offsets from where the tween began, kept on top of whatever else moves the object meanwhile.
            Vector3 cur = Get();
            if (!cur.Equals(last)) origin = cur - applied;
            applied = to * e;
            Set(last = origin + applied);
        }
        else Set(Vector3.LerpUnclamped(from, to, e));
    }

    object Value(float e)
    {
        // Only Color values can be tweened here, since both ends are cast to Color. The real
        // ValueTo also interpolates float, Vector2, Vector3 and Rect values.
        return Color.LerpUnclamped((Color)args["from"], (Color)args["to"], e);
    }

    void Send(string callback, object arg)
    {
        if (!(args[callback] is string name)) return;
        GameObject target = args[callback + "target"] as GameObject ?? gameObject;
        target.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    static float Punch(float t)
    {
        return t <= 0f || t >= 1f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f);
    }

    // The eases come in families of in, out and in-out; out and in-out are built from the family's in-curve.
    static float Ease(EaseType type, float t)
    {
        if (type == EaseType.linear || type == EaseType.punch) return t;
        if (type == EaseType.spring) return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        int i = (int)type, family = i < 21 ? i / 3 : (i - 23) / 3 + 7, mode = i < 21 ? i % 3 : (i - 23) % 3;
        float s = mode == 2 ? 1.70158f * 1.525f : 1.70158f;
        if (mode == 0) return In(family, t, s);
        if (mode == 1) return 1f - In(family, 1f - t, s);
        return t < 0.5f ? In(family, 2f * t, s) / 2f : 1f - In(family, 2f - 2f * t, s) / 2f;
    }

    static float In(int family, float t, float s)
    {
        switch (family)
        {
            case 4: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case 5: return Mathf.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - Mathf.Sqrt(1f - t * t);
            case 7: return 1f - OutBounce(1f - t);
            case 8: return t * t * ((s + 1f) * t - s);
            case 9: return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
            default: return Mathf.Pow(t, family + 2);
        }
    }

    static float OutBounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
