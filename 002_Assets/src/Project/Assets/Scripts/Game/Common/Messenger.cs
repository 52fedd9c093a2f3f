/*
 * Maps each event name to a list of handlers of any Callback shape. AddListener appends and allows
 * duplicates. RemoveListener removes the last matching entry and drops names left empty. Broadcast
 * works on a snapshot and calls only the handlers whose delegate type fits the argument types, so
 * a handler registered with a different argument signature is silently skipped.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 全局消息中心：按事件名和参数签名派发，无人监听的广播直接忽略
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

    #region 注册/注销
    private static void Add(string eventType, Delegate handler)
    {
        // Null names or handlers are ignored rather than throwing.
        if (eventType == null || handler == null)
        {
            return;
        }
        List<Delegate> list;
        if (!eventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            eventTable.Add(eventType, list);
        }
        list.Add(handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (eventType == null || handler == null || !eventTable.TryGetValue(eventType, out list))
        {
            return;
        }
        // A handler matches only an equal delegate, meaning the same target and method, so the
        // original delegate must be kept in order to remove it. If it was added twice, one call
        // removes one copy.
        int index = list.LastIndexOf(handler);
        if (index >= 0)
        {
            list.RemoveAt(index);
        }
        if (list.Count == 0)
        {
            // Removing the emptied entry keeps names with no listeners out of the table.
            eventTable.Remove(eventType);
        }
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }
    #endregion

    #region 广播
    //派发时复制一份监听列表，监听者在回调中注册/注销不影响本次派发
    private static Delegate[] Listeners(string eventType)
    {
        List<Delegate> list;
        if (eventType == null || !eventTable.TryGetValue(eventType, out list))
        {
            return new Delegate[0];
        }
        return list.ToArray();
    }

    public static void Broadcast(string eventType)
    {
        foreach (var d in Listeners(eventType))
        {
            // The as cast skips handlers of another arity: AddListener<JObject> handlers never run
            // for a no-argument Broadcast of the same name.
            var callback = d as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (var d in Listeners(eventType))
        {
            // The type parameters are contravariant, so a Callback<object> handler also matches
            // Broadcast<string>. Value-type arguments need an exact match.
            var callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (var d in Listeners(eventType))
        {
            var callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        foreach (var d in Listeners(eventType))
        {
            var callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
        }
    }
    #endregion
}
