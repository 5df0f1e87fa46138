// Stand-in for the Graph Maker chart plug-in (WMG_*): axis graphs, series and pie graphs that hold
// their data and lay out one node GameObject per point and one label per x group. No drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list view over a component's serialized List (so Instantiate copies the data) that tells its
/// owner when it changes. SetList copies the given items.
/// </summary>
public class WMG_List<T> : IEnumerable<T>
{
    readonly Func<List<T>> source;
    readonly Action changed;

    public WMG_List() { var own = new List<T>(); source = () => own; }
    internal WMG_List(Func<List<T>> source, Action changed) { this.source = source; this.changed = changed; }

    List<T> items { get { return source(); } }
    void Changed() { changed?.Invoke(); }

    public int Count { get { return items.Count; } }
    public T this[int index]
    {
        get { return items[index]; }
        set { items[index] = value; Changed(); }
    }
    public void Add(T item) { items.Add(item); Changed(); }
    public void AddRange(IEnumerable<T> collection) { items.AddRange(collection); Changed(); }
    public void Clear() { items.Clear(); Changed(); }
    public void SetList(IEnumerable<T> collection)
    {
        var copy = new List<T>(collection);
        items.Clear();
        items.AddRange(copy);
        Changed();
    }
    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>An axis of a WMG_Axis_Graph: its value range and label settings.</summary>
[Serializable]
public class WMG_Axis
{
    public float AxisMinValue;
    public float AxisMaxValue = 10f;
    /// <summary>Number of x labels when the graph has no groups.</summary>
    public int AxisNumTicks = 5;
    public bool hideLabels;
}

/// <summary>A point node of a series, or an axis label (a label has one child RectTransform, its text).</summary>
public class WMG_Node : MonoBehaviour { }

/// <summary>
/// An axis graph. Its series are WMG_Series below it; its x labels sit under a child "xAxisLabels",
/// one per group (or AxisNumTicks of them without groups), rebuilt in the graph's Update (or by
/// getXAxisLabels) after the groups, axes or size change. Host: set graphType, xAxis/yAxis, groups
/// and the RectTransform size when building; read series points from WMG_Series.pointValues.
/// </summary>
public class WMG_Axis_Graph : MonoBehaviour
{
    public enum graphTypes { line, bar }

    public graphTypes graphType;
    public WMG_Axis xAxis = new WMG_Axis();
    public WMG_Axis yAxis = new WMG_Axis();
    [SerializeField] List<string> m_groups = new List<string>();

    [NonSerialized] WMG_List<string> _groups;
    [NonSerialized] bool labelsDirty = true;
    [NonSerialized] object labelsKey;
    [NonSerialized] readonly List<WMG_Node> xLabels = new List<WMG_Node>();

    public WMG_List<string> groups
    {
        get { return _groups ?? (_groups = new WMG_List<string>(() => m_groups ?? (m_groups = new List<string>()), () => labelsDirty = true)); }
    }
    internal int GroupCount { get { return m_groups == null ? 0 : m_groups.Count; } }

    /// <summary>Width and height of the plot area: the graph's RectTransform size.</summary>
    internal Vector2 Size
    {
        get { var rt = transform as RectTransform; return rt != null ? rt.sizeDelta : new Vector2(100f, 100f); }
    }
    /// <summary>Bottom-left corner of the plot area in the graph's local space.</summary>
    internal Vector2 Origin
    {
        get { var rt = transform as RectTransform; return rt != null ? rt.rect.min : Vector2.zero; }
    }
    internal object LayoutKey()
    {
        return (xAxis.AxisMinValue, xAxis.AxisMaxValue, yAxis.AxisMinValue, yAxis.AxisMaxValue, Size, Origin, graphType, GroupCount);
    }

    void Awake() { LabelParent(); }
    void Update() { RefreshLabels(); }

    public WMG_Series addSeries()
    {
        var go = new GameObject("Series" + (GetComponentsInChildren<WMG_Series>(true).Length + 1), typeof(RectTransform));
        go.transform.SetParent(transform, false);
        return go.AddComponent<WMG_Series>();
    }

    /// <summary>The x-axis label nodes, in group order.</summary>
    public List<WMG_Node> getXAxisLabels()
    {
        RefreshLabels();
        return new List<WMG_Node>(xLabels);
    }

    Transform LabelParent()
    {
        Transform p = transform.Find("xAxisLabels");
        if (p == null)
        {
            p = new GameObject("xAxisLabels", typeof(RectTransform)).transform;
            p.SetParent(transform, false);
        }
        return p;
    }

    void RefreshLabels()
    {
        object key = (LayoutKey(), xAxis.AxisNumTicks, xAxis.hideLabels);
        if (!labelsDirty && Equals(key, labelsKey) && xLabels.TrueForAll(n => n != null)) return;
        labelsDirty = false;
        labelsKey = key;

        Transform parent = LabelParent();
        parent.localScale = xAxis.hideLabels ? Vector3.zero : Vector3.one;   // hidden, yet still found by GetComponentsInChildren
        var pool = new List<WMG_Node>();
        foreach (Transform c in parent) { WMG_Node n = c.GetComponent<WMG_Node>(); if (n != null) pool.Add(n); }

        bool useGroups = GroupCount > 0;
        int count = useGroups ? GroupCount : Math.Max(0, xAxis.AxisNumTicks);
        Vector2 size = Size, origin = Origin;
        xLabels.Clear();
        for (int i = 0; i < Math.Max(count, pool.Count); i++)
        {
            if (i >= count) { pool[i].gameObject.SetActive(false); continue; }
            WMG_Node label = i < pool.Count ? pool[i] : NewLabel(parent);
            label.gameObject.SetActive(true);
            label.name = useGroups ? "xAxisLabel " + m_groups[i] : "xAxisLabel";
            float f = useGroups ? (i + 0.5f) / count : (count > 1 ? i / (float)(count - 1) : 0f);
            Vector3 world = transform.TransformPoint(new Vector3(origin.x + f * size.x, origin.y - 10f, 0f));
            label.transform.localPosition = parent.InverseTransformPoint(world);
            xLabels.Add(label);
        }
    }

    static WMG_Node NewLabel(Transform parent)
    {
        var go = new GameObject("xAxisLabel", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        var text = new GameObject("text", typeof(RectTransform));
        text.transform.SetParent(go.transform, false);
        return go.AddComponent<WMG_Node>();
    }
}

/// <summary>
/// A series of a WMG_Axis_Graph (found above it). Under it a child "nodeParent" holds one WMG_Node
/// (RectTransform + Image) per point, in point order; they are laid out in the series' own Update
/// (even while the graph is disabled, as code polls for them), the frame after the points, the axes
/// or the graph's size change. Point x maps xAxis min..max across the graph's width and y maps
/// yAxis min..max across its height. On a
/// bar graph a node is a bar (pivot bottom-left, height from y = 0, width 0.8 of a slot of
/// width/groups, or width/points without groups); otherwise a pointWidthHeight square centred on the
/// point. Nodes beyond the point count are deactivated and reused later, so objects parented to a
/// node stay with it.
/// </summary>
public class WMG_Series : MonoBehaviour
{
    public string seriesName = "Series";
    public float pointWidthHeight = 5f;
    [SerializeField] List<Vector2> m_pointValues = new List<Vector2>();
    [SerializeField] Color m_pointColor = Color.white;
    [SerializeField] Color m_lineColor = Color.white;

    [NonSerialized] WMG_List<Vector2> _pointValues;
    [NonSerialized] WMG_Axis_Graph _graph;
    [NonSerialized] bool dirty = true;
    [NonSerialized] object builtKey;

    public WMG_List<Vector2> pointValues
    {
        get { return _pointValues ?? (_pointValues = new WMG_List<Vector2>(() => m_pointValues ?? (m_pointValues = new List<Vector2>()), () => dirty = true)); }
    }
    public Color pointColor { get { return m_pointColor; } set { m_pointColor = value; dirty = true; } }
    public Color lineColor { get { return m_lineColor; } set { m_lineColor = value; } }

    WMG_Axis_Graph graph
    {
        get { if (_graph == null) _graph = GetComponentInParent<WMG_Axis_Graph>(); return _graph; }
    }

    void Awake() { NodeParent(); dirty = true; }

    void Update()
    {
        WMG_Axis_Graph g = graph;
        object key = g == null ? null : g.LayoutKey();
        Transform parent = transform.Find("nodeParent");
        if (!dirty && Equals(key, builtKey) && parent != null && parent.childCount >= pointValues.Count) return;
        Rebuild(g, key);
    }

    Transform NodeParent()
    {
        Transform p = transform.Find("nodeParent");
        if (p == null)
        {
            p = new GameObject("nodeParent", typeof(RectTransform)).transform;
            p.SetParent(transform, false);
        }
        return p;
    }

    void Rebuild(WMG_Axis_Graph g, object key)
    {
        dirty = false;
        builtKey = key;
        Transform parent = NodeParent();
        var pool = new List<WMG_Node>();
        foreach (Transform c in parent) { WMG_Node n = c.GetComponent<WMG_Node>(); if (n != null) pool.Add(n); }

        List<Vector2> points = new List<Vector2>(pointValues);
        bool bars = g != null && g.graphType == WMG_Axis_Graph.graphTypes.bar;
        Vector2 size = g != null ? g.Size : Vector2.zero, origin = g != null ? g.Origin : Vector2.zero;
        int slots = g != null && g.GroupCount > 0 ? g.GroupCount : points.Count;
        float barWidth = slots > 0 ? 0.8f * size.x / slots : 0f;
        float zeroY = g == null ? 0f : Fraction(Mathf.Clamp(0f, g.yAxis.AxisMinValue, g.yAxis.AxisMaxValue), g.yAxis) * size.y;

        for (int i = 0; i < Math.Max(points.Count, pool.Count); i++)
        {
            if (i >= points.Count) { if (pool[i].gameObject.activeSelf) pool[i].gameObject.SetActive(false); continue; }
            WMG_Node node = i < pool.Count ? pool[i] : NewNode(parent);
            if (!node.gameObject.activeSelf) node.gameObject.SetActive(true);
            var rt = node.transform as RectTransform ?? (RectTransform)node.gameObject.AddComponent(typeof(RectTransform));
            float px = g == null ? 0f : Fraction(points[i].x, g.xAxis) * size.x;
            float py = g == null ? 0f : Fraction(points[i].y, g.yAxis) * size.y;
            Vector2 local;
            if (bars)
            {
                rt.pivot = Vector2.zero;
                rt.sizeDelta = new Vector2(barWidth, Math.Max(0f, py - zeroY));
                local = new Vector2(origin.x + px - barWidth / 2f, origin.y + zeroY);
            }
            else
            {
                rt.pivot = new Vector2(0.5f, 0.5f);
                rt.sizeDelta = new Vector2(pointWidthHeight, pointWidthHeight);
                local = new Vector2(origin.x + px, origin.y + py);
            }
            rt.localPosition = g == null ? (Vector3)local : parent.InverseTransformPoint(g.transform.TransformPoint(local));
            Image image = node.GetComponent<Image>();
            if (image != null) image.color = m_pointColor;
        }
    }

    static float Fraction(float v, WMG_Axis axis)
    {
        float range = axis.AxisMaxValue - axis.AxisMinValue;
        return range == 0f ? 0f : (v - axis.AxisMinValue) / range;
    }

    static WMG_Node NewNode(Transform parent)
    {
        var go = new GameObject("WMG_Node", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.AddComponent<Image>();
        return go.AddComponent<WMG_Node>();
    }
}

/// <summary>A pie graph: it holds its slices' values, labels and colours. No drawing.</summary>
public class WMG_Pie_Graph : MonoBehaviour
{
    [SerializeField] List<float> m_sliceValues = new List<float>();
    [SerializeField] List<string> m_sliceLabels = new List<string>();
    [SerializeField] List<Color> m_sliceColors = new List<Color>();

    [NonSerialized] WMG_List<float> _sliceValues;
    [NonSerialized] WMG_List<string> _sliceLabels;
    [NonSerialized] WMG_List<Color> _sliceColors;

    public WMG_List<float> sliceValues
    {
        get { return _sliceValues ?? (_sliceValues = new WMG_List<float>(() => m_sliceValues ?? (m_sliceValues = new List<float>()), null)); }
    }
    public WMG_List<string> sliceLabels
    {
        get { return _sliceLabels ?? (_sliceLabels = new WMG_List<string>(() => m_sliceLabels ?? (m_sliceLabels = new List<string>()), null)); }
    }
    public WMG_List<Color> sliceColors
    {
        get { return _sliceColors ?? (_sliceColors = new WMG_List<Color>(() => m_sliceColors ?? (m_sliceColors = new List<Color>()), null)); }
    }
}

/// <summary>A graph legend; the project only references it.</summary>
public class WMG_Legend : MonoBehaviour { }
