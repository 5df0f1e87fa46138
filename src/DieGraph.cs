/*
 * Adds a new series to the graph on the same object at Start and fills it with the points set in
 * the inspector. Awake fetches the graph first, so it is ready when Start uses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DieGraph : MonoBehaviour
{
    public WMG_Axis_Graph graph;

    public WMG_Series series1;

    public List<Vector2> series1Data;

    private void Awake()
    {
        graph = GetComponent<WMG_Axis_Graph>();
    }
    void Start()
    {
        series1 = graph.addSeries();
        print(series1);
        series1.pointValues.AddRange(series1Data);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
