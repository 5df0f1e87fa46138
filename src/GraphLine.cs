using UnityEngine;
using UnityEngine.UI;

public class GraphLine : MonoBehaviour
{
    #region variables
    [SerializeField]
    protected WMG_Axis_Graph _scatterPlotGraph;
    public ScatterPlot _scatterPlot;
    [SerializeField]
    protected PlotPoint pointA;
    [SerializeField]
    protected PlotPoint pointB;

    [SerializeField]
    protected Image _lineImage;
    public Image LineImage
    {
        get
        {
            return _lineImage;
        }
    }

    [SerializeField]
    protected float _lineWidth = 1f;

    [SerializeField]
    protected float _realYIntercept;
    public float RealYIntercept
    {
        get
        {
            return _realYIntercept;
        }
    }

    [SerializeField]
    protected float _slope;
    public float Slope
    {
        get
        {
            return _slope;
        }
    }
    protected Vector3 _differenceVector;
    [SerializeField]
    private float _angle;
    public float Angle
    {
        get
        {
            return _angle;
        }
    }

    #endregion

    /// <summary>
    /// The difference vector always points left to right, so the angle stays within -90 to 90
    /// degrees and the image never flips.
    /// </summary>
    public virtual void drawLine(GameObject a, GameObject b)    //recalculate the line's size and position according to where the two anchor points are
    {

        if (a.transform.position.x < b.transform.position.x) //if point A's X value is less than point B's
        {
            _differenceVector = b.transform.position - a.transform.position;             //then find the vector from A to B
        }
        else
        {
            _differenceVector = a.transform.position - b.transform.position;
        }

        // Length is multiplied by 10000 to turn the world distance into the rect's size units.
        // Width comes from _lineWidth.
        _lineImage.rectTransform.sizeDelta = new Vector2(_differenceVector.magnitude * 10000, _lineWidth);

        //set the line's position in space by setting it from the positino of one of the points
        _lineImage.rectTransform.position = a.transform.position.x < b.transform.position.x ? a.transform.position : b.transform.position; //anchored to the left one, where the difference vector starts

        _angle = Mathf.Atan2(_differenceVector.y, _differenceVector.x) * Mathf.Rad2Deg;       //dis gives you the angle of the line. awesome
        _lineImage.rectTransform.rotation = Quaternion.Euler(0, 0, _angle);                     //assign that angle to the line. nice one!
    }

    protected float getRealYIntercept(float Y, float slope, float X)
    {
        // This is y = mx + b solved for b. For example, Y=5, slope=2, X=1 gives 3.
        return Y - (slope * X);
    }

    public void showLine()
    {
        // Fades to opaque over 0.2 seconds, while hideLine sets alpha to zero instantly.
        LeanTween.alpha(_lineImage.rectTransform, 1f, 0.2f);
    }

    public void hideLine()
    {
        _lineImage.color = new Color(_lineImage.color.r, _lineImage.color.g, _lineImage.color.b, 0);
    }
}
