/*
 * Resets a companion graph to match a target graph. It copies the target's x and y axis maxima and
 * gives the companion one group per target group, labelled from 1, each with a zero-height point.
 * E.g. three target groups give labels 1, 2, 3 and points (0,0), (1,0), (2,0).
 */
using System.Collections.Generic;
using UnityEngine;

public class SupplementalGraph : MonoBehaviour
{
    [SerializeField] protected WMG_Axis_Graph _targetGraph;
    [SerializeField] protected WMG_Series _targetSeries;

    public virtual void resetGraph(WMG_Axis_Graph thisGraph, WMG_Series thisSeries)
    {
        matchGraphMaxAxisValues(thisGraph);

        List<string> groups = new List<string>();

        List<Vector2> barPoints = new List<Vector2>();

        for (int i = 0; i < _targetGraph.groups.Count; ++i)
        {
            groups.Add((i + 1).ToString());
            barPoints.Add(new Vector2(i, 0));
        }

        thisGraph.groups.SetList(groups);

        thisSeries.pointValues.SetList(barPoints);
    }

    protected void matchGraphMaxAxisValues(WMG_Axis_Graph graph)
    {
        graph.xAxis.AxisMaxValue = _targetGraph.xAxis.AxisMaxValue;
        graph.yAxis.AxisMaxValue = _targetGraph.yAxis.AxisMaxValue;
    }
}
