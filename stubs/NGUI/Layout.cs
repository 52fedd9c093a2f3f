// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild, UIDragDropItem): lays active children out, scrolls as plain state.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    public Transform GetChild(int index)
    {
        var list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public bool RemoveChild(Transform t)
    {
        var list = GetChildList();
        if (!list.Remove(t)) return false;
        Lay(list);
        return true;
    }

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow) Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        Lay(GetChildList());
    }

    void Lay(List<Transform> list)
    {
        int x = 0, y = 0;
        foreach (var t in list)
        {
            var z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow) Reposition();
    }

    static Vector2 SizeOf(Transform t)
    {
        float w = 0f, h = 0f;
        foreach (var widget in t.GetComponentsInChildren<UIWidget>())
        {
            w = Mathf.Max(w, widget.width);
            h = Mathf.Max(h, widget.height);
        }
        return new Vector2(w, h);
    }

    public void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        int cols = columns > 0 ? columns : int.MaxValue;
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        foreach (var t in list)
        {
            var size = SizeOf(t);
            t.localPosition = new Vector3(x + padding.x, -y - padding.y, t.localPosition.z);
            // Each cell moves x on by its own width, so cells of rows with different widths do not
            // line up in columns, while NGUI's UITable sizes every column by its widest cell.
            x += size.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
            if (++col >= cols) { col = 0; x = 0f; y += rowHeight; rowHeight = 0f; }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public UIProgressBar horizontalScrollBar;
    public bool isDragging;
    Vector3 mStartPos;
    Vector2 mStartOffset;
    bool mStored;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Store()
    {
        if (mStored) return;
        mStored = true;
        mStartPos = transform.localPosition;
        var p = panel;
        if (p != null) mStartOffset = p.clipOffset;
    }

    void Awake() { Store(); }

    /// <summary>
    /// Goes back to the position stored at Awake or first use, while NGUI's ResetPosition works out
    /// the content's top-left corner from its bounds.
    /// </summary>
    public void ResetPosition()
    {
        Store();
        transform.localPosition = mStartPos;
        var p = panel;
        if (p != null) p.clipOffset = mStartOffset;
        UpdateScrollbars(true);
    }

    public void MoveRelative(Vector3 relative)
    {
        Store();
        transform.localPosition += relative;
        var p = panel;
        if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
    }

    // A wheel step: moves the content by that share of the view along the scrolling axis.
    public void Scroll(float delta)
    {
        var p = panel;
        var size = p != null ? p.GetViewSize() : Vector2.zero;
        MoveRelative(movement == Movement.Horizontal ? new Vector3(delta * size.x, 0f, 0f) : new Vector3(0f, delta * size.y, 0f));
    }

    /// <summary>
    /// Empty here, so horizontalScrollBar never follows the view, while NGUI sets the bar from the
    /// content's bounds.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    // A drag on the object moves its scroll view (the one set, else the nearest above) along the view's axis.
    void OnDrag(Vector2 delta)
    {
        var sv = scrollView != null ? scrollView : NGUITools.FindInParents<UIScrollView>(gameObject);
        if (!enabled || sv == null) return;
        if (sv.movement == UIScrollView.Movement.Horizontal) delta.y = 0f;
        else if (sv.movement == UIScrollView.Movement.Vertical) delta.x = 0f;
        sv.MoveRelative(new Vector3(delta.x, delta.y, 0f));
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null) return;
        var p = sv.panel;
        var center = p != null ? new Vector3(p.finalClipRegion.x, p.finalClipRegion.y, 0f) : Vector3.zero;
        var offset = sv.transform.InverseTransformPoint(target.position) - center;
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        // Moves at once, while NGUI's UICenterOnChild springs the panel there over several frames.
        sv.MoveRelative(-offset);
    }
}

// Dragging arrives as NGUI's UICamera messages (OnDragStart, OnDrag, OnDragEnd).
public class UIDragDropItem : MonoBehaviour
{
    protected bool mDragging;

    protected virtual void Start() { }
    protected virtual void Update() { }

    void OnDragStart()
    {
        if (!enabled) return;
        mDragging = true;
        OnDragDropStart();
    }

    void OnDrag(Vector2 delta)
    {
        if (!mDragging) return;
        OnDragDropMove(delta);
    }

    void OnDragEnd()
    {
        if (!mDragging) return;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropMove(Vector2 delta) { transform.localPosition += new Vector3(delta.x, delta.y, 0f); }
    protected virtual void OnDragDropRelease(GameObject surface) { mDragging = false; }
}
