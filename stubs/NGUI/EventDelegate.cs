// Stand-in for NGUI's EventDelegate and UIEventListener: callback lists and the per-object event delegates.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;
    public bool oneShot;

    public EventDelegate(Callback call) { callback = call; }

    public void Execute()
    {
        if (callback == null) return;
        var target = callback.Target as Object;
        if (!ReferenceEquals(target, null) && target == null) return;
        callback();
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
            if (d != null && d.callback == callback) return d;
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
        int i = list.FindIndex(d => d != null && d.callback == callback);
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
