// Stand-in for NGUI's EventDelegate and UIEventListener: callback lists and the per-object event delegates.
using System.Collections.Generic;
using UnityEngine;

// A copy (Instantiate) keeps a script's method with its target remapped, as NGUI serialises target and method; a lambda's is lost.
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [System.NonSerialized] Callback callback;
    Object target;
    System.Reflection.MethodInfo method;
    public bool oneShot;

    EventDelegate() { }
    public EventDelegate(Callback call)
    {
        callback = call;
        target = call == null ? null : call.Target as Object;
        if (!ReferenceEquals(target, null)) method = call.Method;
    }

    Callback Call
    {
        get
        {
            if (callback == null && !ReferenceEquals(target, null) && method != null)
                callback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), target, method);
            return callback;
        }
    }

    public void Execute()
    {
        var call = Call;
        if (call == null) return;
        var target = call.Target as Object;
        if (!ReferenceEquals(target, null) && target == null) return;
        call();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            var del = list[i];
            if (del == null) { list.RemoveAt(i); continue; }
            del.Execute();
            if (del.oneShot) list.Remove(del);
            else if (i < list.Count && list[i] == del) ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (var d in list)
            if (d != null && d.Call == callback) return d;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        var del = Add(list, callback);
        if (del != null) del.oneShot = oneShot;
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d != null && d.Call == callback);
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }
}

// NGUI's UICamera sends these messages to the object under the touch; the listener forwards them to its delegates.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>
    /// Only click and press are forwarded here, while NGUI's listener also carries delegates for
    /// hover, select, drag, drop, scroll and keys.
    /// </summary>
    public VoidDelegate onClick;
    public BoolDelegate onPress;

    bool Blocked()
    {
        var button = NGUITools.Peek<UIButton>(gameObject);
        return button != null && !button.isEnabled;
    }

    void OnClick() { if (onClick != null && !Blocked()) onClick(gameObject); }
    void OnPress(bool pressed) { if (onPress != null && !Blocked()) onPress(gameObject, pressed); }

    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
