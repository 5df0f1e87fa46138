/*
 * Holds scene references for one sample group: its mean line manager, series, graph and
 * background; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLTSampleGroup : MonoBehaviour
{
    
    [SerializeField]
    private RectTransform _graphMeanLineRectTransform;
    [SerializeField]
    private Image _graphMeanLineImage;

    public SampleMeanLineManager sampleMeanLineManager;
    public WMG_Series sampleSeries;
    public WMG_Axis_Graph sampleGraph;
    public Image graphBackground;
}
