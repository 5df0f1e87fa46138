using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the curve generators: sets up a graph's groups and points, thins its x labels, and
/// leaves the curve itself to generateDistribution. Point x is the 0-based group index, as the F and
/// binomial overrides and the Normal, chi-squared and NDE mean-line remaps (0..numGroups) take it;
/// distributionXValues holds the axis value of each point, index-aligned with the points.
/// </summary>
public class DistributionGenerator : MonoBehaviour
{
    [SerializeField]
    protected WMG_Axis_Graph _targetGraph;
    [SerializeField]
    protected WMG_Series _targetSeries;
    [SerializeField]
    protected int numGroups;
    [SerializeField]
    protected int skipInterval;

    protected List<Vector2> distributionPVs = new List<Vector2>();
    protected List<Vector2> newPointValues = new List<Vector2>();
    public List<float> distributionXValues = new List<float>();

    private List<WMG_Node> _xLabels;

    public virtual void Start()
    {
        setGraphGroups(_targetGraph, _targetSeries, numGroups);
        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));
    }

    public virtual void generateDistribution()
    {
    }

    public virtual void setGraphGroups(WMG_Axis_Graph graph, WMG_Series series, int numGroups)
    {
        List<string> groups = new List<string>();
        List<Vector2> points = new List<Vector2>();
        distributionXValues.Clear();
        for (float i = 0; i < numGroups; i++)
        {
            float xValue = i.Remap(0, numGroups, graph.xAxis.AxisMinValue, graph.xAxis.AxisMaxValue);
            distributionXValues.Add(xValue);
            groups.Add(xValue.ToString());
            points.Add(new Vector2(i, 0));
        }
        graph.groups.SetList(groups);
        series.pointValues.SetList(points);
    }

    /// <summary>
    /// Waits a frame for the graph to rebuild its x labels after the groups change.
    /// </summary>
    protected IEnumerator getLabels()
    {
        _xLabels = null;
        yield return null;
        _xLabels = _targetGraph.getXAxisLabels();
    }

    /// <summary>
    /// Shows every (skipInterval + 1)-th x label and hides the rest, as DieManager.setLabels does.
    /// </summary>
    protected IEnumerator setLabels(int skipInterval)
    {
        yield return null;
        while (_xLabels == null)
            yield return null;
        for (int i = 0; i < _xLabels.Count; i++)
        {
            _xLabels[i].gameObject.GetComponentsInChildren<RectTransform>()[1].localScale =
                i % (skipInterval + 1) == 0 ? Vector3.one : Vector3.zero;
        }
    }

    protected IEnumerator delayedGenerateDistribution(float delay)
    {
        yield return new WaitForSeconds(delay);
        generateDistribution();
    }
}
