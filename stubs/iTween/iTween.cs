// Stand-in for the iTween asset (iTween, iTweenEvent): MoveTo/MoveAdd (also along paths), ScaleTo, ValueTo, ShakePosition and Stop, run by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic, easeOutSine, easeOutQuint, easeOutExpo, easeInOutBack }
    /// <summary>
    /// Only none exists here, so a looptype argument is ignored. iTween also offers loop and
    /// pingPong repetition.
    /// </summary>
    public enum LoopType { none }

    enum Kind { Move, Scale, Value, Shake }

    Dictionary<string, object> args;
    Kind kind;
    string tweenName;
    EaseType ease;
    float time, delay, elapsed, lookTime;
    bool started, stopped, isLocal, unscaled, orient, moveAdd;
    Vector3[] points;
    float[] distances;
    Vector3 from, to;
    object valueFrom, valueTo;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return table; }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, false); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }

    public static void Stop(GameObject target) { foreach (var t in target.GetComponents<iTween>()) t.Halt(); }
    public static void StopByName(GameObject target, string name)
    {
        foreach (var t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Halt();
    }

    static void Launch(GameObject target, Hashtable table, Kind kind, bool add)
    {
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.moveAdd = add;
        t.args = new Dictionary<string, object>();
        foreach (DictionaryEntry e in table) t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        t.tweenName = t.Get<string>("name", null);
        // A speed argument is ignored in this stub, whereas iTween can derive the duration from
        // speed instead of time.
        t.time = t.Num("time", 1f);
        t.delay = t.Num("delay", 0f);
        t.lookTime = t.Num("looktime", 0f);
        t.isLocal = t.Get("islocal", false);
        t.unscaled = t.Get("ignoretimescale", false);
        t.orient = t.Get("orienttopath", false);
        var e0 = t.Get<object>("easetype", null);
        t.ease = e0 is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : e0 is EaseType et ? et : EaseType.easeOutExpo;
    }

    T Get<T>(string key, T fallback) { return args.TryGetValue(key, out var v) && v is T t ? t : fallback; }
    float Num(string key, float fallback) { return args.TryGetValue(key, out var v) && v != null && !(v is string) ? Convert.ToSingle(v) : fallback; }
    Vector3 Axes(Vector3 v) { return new Vector3(Num("x", v.x), Num("y", v.y), Num("z", v.z)); }

    Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Halt()
    {
        if (stopped) return;
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            if (elapsed < delay) return;
            elapsed -= delay;
            // No onstart message is sent here, unlike iTween, which sends it when a tween begins.
            Begin();
        }
        float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        Apply(t);
        Send("onupdate", kind == Kind.Value ? Value(Eased(t)) : Get<object>("onupdateparams", null));
        if (t < 1f) return;
        Halt();
        Send("oncomplete", Get<object>("oncompleteparams", null));
    }

    void Begin()
    {
        started = true;
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.started && other.kind == kind && kind != Kind.Value) other.Halt();
        switch (kind)
        {
            case Kind.Move:
                var start = Position;
                var path = Get<object>("path", null);
                List<Vector3> pts;
                if (path is Transform[] ts) pts = ts.Select(x => isLocal ? x.localPosition : x.position).ToList();
                else if (path is Vector3[] vs) pts = vs.ToList();
                else if (moveAdd) pts = new List<Vector3> { start + (isLocal ? transform.localRotation : transform.rotation) * Get("amount", Axes(Vector3.zero)) };
                else pts = new List<Vector3> { Axes(start) };
                if (pts.Count == 0 || pts[0] != start) pts.Insert(0, start);
                points = pts.ToArray();
                distances = new float[points.Length];
                for (int i = 1; i < points.Length; i++) distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = Axes(from);
                break;
            case Kind.Value:
                valueFrom = args["from"];
                valueTo = args["to"];
                break;
            case Kind.Shake:
                from = Position;
                to = Get("amount", Axes(Vector3.zero));
                break;
        }
    }

    void Apply(float t)
    {
        float e = Eased(t);
        switch (kind)
        {
            case Kind.Move:
                var before = Position;
                Position = PathPoint(e);
                var dir = Position - before;
                if (orient && dir.sqrMagnitude > 1e-10f)
                {
                    var look = Quaternion.Euler((float)(-Math.Asin(Mathf.Clamp(dir.normalized.y, -1f, 1f)) * Mathf.Rad2Deg), (float)(Math.Atan2(dir.x, dir.z) * Mathf.Rad2Deg), 0f);
                    float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    transform.rotation = Quaternion.Slerp(transform.rotation, look, lookTime > 0f ? dt / lookTime : 1f);
                }
                break;
            case Kind.Scale:
                transform.localScale = Vector3.LerpUnclamped(from, to, e);
                break;
            case Kind.Shake:
                var fade = 1f - t;
                Position = t >= 1f ? from : from + new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z)) * fade;
                break;
        }
    }

    /// <summary>
    /// Paths are followed as straight segments, placed by cumulative distance. iTween bends paths
    /// through a Catmull-Rom curve.
    /// </summary>
    Vector3 PathPoint(float p)
    {
        int last = points.Length - 1;
        if (last == 0 || distances[last] <= 0f) return points[last];
        float d = p * distances[last];
        int i = 0;
        while (i < last - 1 && d > distances[i + 1]) i++;
        float seg = distances[i + 1] - distances[i];
        return Vector3.LerpUnclamped(points[i], points[i + 1], seg > 0f ? (d - distances[i]) / seg : 1f);
    }

    /// <summary>
    /// Rect values are not handled here and fall to the float conversion, which throws for a Rect.
    /// iTween's ValueTo also interpolates Rect.
    /// </summary>
    object Value(float e)
    {
        switch (valueFrom)
        {
            case Vector3 a: return Vector3.LerpUnclamped(a, (Vector3)valueTo, e);
            case Vector2 a: return Vector2.LerpUnclamped(a, (Vector2)valueTo, e);
            case Color a: return Color.LerpUnclamped(a, (Color)valueTo, e);
            default: return Mathf.LerpUnclamped(Convert.ToSingle(valueFrom), Convert.ToSingle(valueTo), e);
        }
    }

    void Send(string key, object arg)
    {
        if (!(Get<object>(key, null) is string method)) return;
        var target = Get<GameObject>(key + "target", gameObject);
        if (target) target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
    }

    float Eased(float t)
    {
        switch (ease)
        {
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutBack:
                const float s = 1.70158f * 1.525f;
                float u = t * 2f;
                if (u < 1f) return 0.5f * u * u * ((s + 1f) * u - s);
                u -= 2f;
                return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
            default: return t;
        }
    }
}

public class iTweenEvent : MonoBehaviour
{
    public void Stop() { iTween.Stop(gameObject); }
}
