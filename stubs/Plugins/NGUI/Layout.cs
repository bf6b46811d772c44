// Stands in for the UI toolkit (NGUI): grids and tables that lay their children out, and the springs that move a panel
// or an object. Plain: a spring jumps to its target at once and reports "finished" on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grids and tables lay out their children in local space: each builds a child list, sorts it if
/// asked, places the children, keeps itself inside the parent panel if asked and then calls
/// onReposition. Reposition runs on Start, and again in the next Update (grid) or LateUpdate
/// (table) after repositionNow is set true, which also enables the component. The springs set their
/// position in Begin and clear any earlier onFinished, so a caller assigns onFinished after Begin.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive;
    public bool keepWithinPanel;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    [SerializeField] bool sorted;

    protected bool mReposition;

    public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

    /// The children to lay out, in order.
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None || sorted)
        {
            if (sorting == Sorting.Alphabetic || (sorting == Sorting.None && sorted)) Stable(list, SortByName);
            else if (sorting == Sorting.Horizontal) Stable(list, SortHorizontal);
            else if (sorting == Sorting.Vertical) Stable(list, SortVertical);
            else if (onCustomSort != null) Stable(list, onCustomSort);
        }
        return list;
    }

    /// <summary>
    /// Ties keep the children's order here, so equal names or positions never swap; NGUI sorts with
    /// List.Sort, which does not promise that.
    /// </summary>
    internal static void Stable(List<Transform> list, Comparison<Transform> cmp)
    {
        List<Transform> copy = new List<Transform>(list);
        list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b)); });
    }

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Start() { Reposition(); }
    protected virtual void Update() { if (mReposition) Reposition(); }

    public virtual void Reposition()
    {
        mReposition = false;
        ResetPosition(GetChildList());
        if (keepWithinPanel)
        {
            UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
            if (p != null) p.ConstrainTargetToBounds(transform, true);
        }
        if (onReposition != null) onReposition();
    }

    /// Cells left to right, then down (or top to bottom, then right), offset by the pivot.
    protected virtual void ResetPosition(List<Transform> list)
    {
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, pos.z) : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            // Positions are set at once and animateSmoothly goes unused here, unlike NGUI, which
            // moves each child with SpringPosition when it is on in play mode.
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft) return;
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        float fx, fy;
        if (arrangement == Arrangement.Horizontal) { fx = Mathf.Lerp(0f, maxX * cellWidth, po.x); fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y); }
        else { fx = Mathf.Lerp(0f, maxY * cellWidth, po.x); fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y); }
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            pos.x -= fx;
            pos.y -= fy;
            t.localPosition = pos;
        }
    }
}

public class UITable : UIWidgetContainer
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    protected bool mReposition;

    public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) UIGrid.Stable(list, UIGrid.SortByName);
        else if (sorting == Sorting.Horizontal) UIGrid.Stable(list, UIGrid.SortHorizontal);
        else if (sorting == Sorting.Vertical) UIGrid.Stable(list, UIGrid.SortVertical);
        else if (sorting == Sorting.Custom && onCustomSort != null) UIGrid.Stable(list, onCustomSort);
        return list;
    }

    protected virtual void Start() { Reposition(); }
    protected virtual void LateUpdate() { if (mReposition) Reposition(); }

    /// Rows and columns sized by the widget bounds of each child, with the padding around each.
    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(n, 1), rows = (n + cols - 1) / cols;
        Bounds[] b = new Bounds[n];
        float[] colW = new float[cols], rowH = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < n; ++i)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
        }
        for (int i = 0; i < n; ++i)
        {
            int c = i % cols, r = i / cols;
            float x = padding.x * (2 * c + 1), y = padding.y * (2 * r + 1);
            for (int k = 0; k < c; ++k) x += colW[k];
            for (int k = 0; k < r; ++k) y += rowH[k];
            Vector3 pos = list[i].localPosition;
            pos.x = x - b[i].min.x;
            pos.y = direction == Direction.Down ? -y - b[i].max.y : y - b[i].min.y;
            list[i].localPosition = pos;
        }
        if (keepWithinPanel)
        {
            UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
            if (p != null) p.ConstrainTargetToBounds(transform, true);
        }
        if (onReposition != null) onReposition();
    }
}

/// Moves a panel (and shifts its clip offset the other way) to a target position.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;
    bool mPending;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = NGUITools.AddMissingComponent<SpringPanel>(go);
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.Jump();
        sp.enabled = true;
        return sp;
    }

    void Jump()
    {
        Vector3 before = transform.localPosition;
        transform.localPosition = target;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= target.x - before.x;
            co.y -= target.y - before.y;
            panel.clipOffset = co;
        }
        mPending = true;
    }

    void Update()
    {
        if (!mPending) { enabled = false; return; }
        mPending = false;
        enabled = false;
        current = this;
        try { if (onFinished != null) onFinished(); }
        finally { current = null; }
    }
}

/// Moves an object to a target position.
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();
    public static SpringPosition current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;
    bool mPending;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = NGUITools.AddMissingComponent<SpringPosition>(go);
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        go.transform.localPosition = pos;
        sp.mPending = true;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (!mPending) { enabled = false; return; }
        mPending = false;
        enabled = false;
        current = this;
        try { if (onFinished != null) onFinished(); }
        finally { current = null; }
    }
}
