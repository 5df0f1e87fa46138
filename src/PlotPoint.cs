/*
 * Represents a scatter-plot point that converts its local UI position into graph axis values and
 * measures its vertical distance from the best-fit line. OnEnable looks up the plot, its graph
 * rect and the best-fit line by scene object name, replacing the serialized references.
 * graphXValue and graphYValue change only in convertPositionToGraphValue, so getError and
 * updatePositionText use the values from the last conversion. Pulsing, particles and coordinate
 * text are visual extras on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlotPoint : MonoBehaviour {

    public float graphXValue;
    public float graphYValue;

    BestFitGraphLine _bestFitGraphLine;
    [SerializeField] ScatterPlot _scatterPlot;
    [SerializeField] RectTransform _scatterPlotGraphRect;
    [SerializeField] GameObject _particlesPrefab;
    [SerializeField] TextMeshProUGUI _positionText;
    [SerializeField] TextMeshProUGUI _xText;
    [SerializeField] TextMeshProUGUI _yText;
    public Image image;


    void OnEnable()
    {
        // GameObject.Find only sees active objects with these exact names, and a missing one makes
        // GetComponent throw here.
        _bestFitGraphLine = GameObject.Find("BestFitLine").GetComponent<BestFitGraphLine>();
        _scatterPlot = GameObject.Find("ScatterPlot").GetComponent<ScatterPlot>();
        _scatterPlotGraphRect = GameObject.Find("ScatterPlotGraph").GetComponent<RectTransform>();
    }

    public void convertPositionToGraphValue()
    {
        // Pairs the pixel range 0 to the rect width with the X axis range from min to max, and
        // does the same for height and Y below.
        graphXValue = transform.localPosition.x.Remap(0, _scatterPlotGraphRect.rect.width, _scatterPlot.ScatterPlotGraph.xAxis.AxisMinValue, _scatterPlot.ScatterPlotGraph.xAxis.AxisMaxValue);
        graphYValue = transform.localPosition.y.Remap(0, _scatterPlotGraphRect.rect.height, _scatterPlot.ScatterPlotGraph.yAxis.AxisMinValue, _scatterPlot.ScatterPlotGraph.yAxis.AxisMaxValue);
    }

    public float getError()
    {
        // Returns the residual as observed minus predicted. With slope 2, intercept 1, x = 3 and y
        // = 8, the estimate is 7 and the error is 1.
        float yEstimate = _bestFitGraphLine.Slope * graphXValue + _bestFitGraphLine.RealYIntercept;
        return graphYValue - yEstimate;
    }

    public void changePosition()
    {
        transform.localPosition = new Vector3(Random.Range(0, _scatterPlotGraphRect.rect.width * 0.9f), Random.Range(0, _scatterPlotGraphRect.rect.height * 0.9f)); //We are doing this *0.9 thing to limit how high the points can go, so they remain visible to students
        // Converts right after moving so the stored graph values match the new spot.
        convertPositionToGraphValue();
    }

    public void showPoint()
    {
        image.enabled = true;
    }
    public void hidePoint()
    {
        image.enabled = false;
    }

    public void pulse()
    {
        // Loops between the current scale and 1.2 times it until cancelled. stopPulse cancels
        // every tween on the object and eases back to scale 1.
        LeanTween.scale(gameObject, transform.localScale * 1.2f, 0.4f).setLoopPingPong();
    }

    public void stopPulse()
    {
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one, 0.4f);
    }

    public void deployParticles()
    {
        // The particles are spawned at the point's world position with no parent, so they do not
        // follow or die with the point.
        Instantiate(_particlesPrefab, transform.position, Quaternion.identity);
    }
    public void updatePositionText()
    {

        // Rounds to two decimals: 3.14159 becomes 314.159, then 314, then 3.14.
        string newXText = (Mathf.Round(graphXValue * 100) / 100).ToString();
        string newYText = (Mathf.Round(graphYValue * 100) / 100).ToString();
        _xText.text = newXText;
        _yText.text = newYText;
    }

}
