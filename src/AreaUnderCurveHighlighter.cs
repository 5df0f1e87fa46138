using UnityEngine;
using UnityEngine.UI;

public class AreaUnderCurveHighlighter : MonoBehaviour
{
    [SerializeField] private Image _areaUnderCurveHighlighter;
    [SerializeField] private GameObject _boundLine;
    [SerializeField] private GameObject _lockPoint;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        setWidth();
    }

    public void setWidth()
    {
        // The world-space x gap divided by canvas scale gives the width in canvas units, e.g. 300
        // apart at scale 1.5 gives 200.
        float width = Mathf.Abs(_lockPoint.transform.position.x - _boundLine.transform.position.x) / SimCanvasAttributes.canvasScale;
        _areaUnderCurveHighlighter.rectTransform.sizeDelta = new Vector2(width, _areaUnderCurveHighlighter.rectTransform.rect.height);
    }
}
