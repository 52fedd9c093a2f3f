// Stand-in for NGUI's helpers (NGUITools, NGUIMath, RealTime): children, depth ordering, destruction, spring lerp.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    // A lookup that never adds the component (GetComponent adds it on placeholder art).
    internal static T Peek<T>(GameObject go)
    {
        var found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : default(T);
    }

    /// <summary>
    /// The child keeps the prefab's local position, rotation and scale, while NGUI's AddChild
    /// resets them to zero, identity and one.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
        if (parent != null) go.layer = parent.layer;
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            var comp = Peek<T>(t.gameObject);
            if (comp != null) return comp;
        }
        return null;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void DestroyChildren(this GameObject go)
    {
        if (go == null) return;
        var children = new List<Transform>();
        foreach (Transform t in go.transform) children.Add(t);
        foreach (var t in children) Destroy(t.gameObject);
    }

    // Returns 1 when panels were moved, 2 when widgets were, 0 when there was nothing to move.
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        var panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            foreach (var p in panels) p.depth += adjustment;
            return 1;
        }
        var widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in widgets) w.depth += adjustment;
        return widgets.Length > 0 ? 2 : 0;
    }

    // Puts the object's panels (or, without panels, its widgets) above every other one.
    public static void BringForward(GameObject go)
    {
        if (go == null) return;
        var panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            var others = Object.FindObjectsOfType<UIPanel>().Where(p => !panels.Contains(p)).ToList();
            if (others.Count == 0) return;
            int top = others.Max(p => p.depth), low = panels.Min(p => p.depth);
            if (low <= top) AdjustDepth(go, top + 1 - low);
            return;
        }
        var widgets = go.GetComponentsInChildren<UIWidget>(true);
        var panel = FindInParents<UIPanel>(go);
        if (widgets.Length == 0 || panel == null) return;
        var rest = panel.GetComponentsInChildren<UIWidget>(true).Where(w => !widgets.Contains(w)).ToList();
        if (rest.Count == 0) return;
        int wTop = rest.Max(w => w.depth), wLow = widgets.Min(w => w.depth);
        if (wLow <= wTop) AdjustDepth(go, wTop + 1 - wLow);
    }
}

public static class NGUIMath
{
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        return Mathf.Lerp(from, to, 1f - (float)System.Math.Exp(-strength * deltaTime));
    }
}

public static class RealTime
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
