using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HEDrawableBarChart : DrawableBarChart {

    public override void OnEnable()
    {
        base.OnEnable();
        // LeanTween is initialised with room for 6000 tweens, because a histogram can run many at
        // once.
        LeanTween.init(6000);

        StartCoroutine(delayedSetAverageFishSize());
    }

    public override void Start()
    {
        base.Start();

        //breathe the icon in and out so the users are drawn to it
        LeanTween.scale(_drawIcon.gameObject, _drawIcon.transform.localScale * 1.2f, 0.4f).setLoopPingPong();
    }

    /// <summary>
    /// Base setup runs alongside this coroutine. The 0.1 second gaps make the graph match happen
    /// before the population mean is read.
    /// </summary>
    public override IEnumerator initGraph()
    {
        StartCoroutine(base.initGraph());
        yield return new WaitForSeconds(0.1f);          //doing this here
        HEEventManager.TriggerEvent("MatchGraph");          //2 things crash on SimDirectorStart so that items (like generating the bar chart) are still doing itms even after
        yield return new WaitForSeconds(0.1f);          //this script is turned off. 
        HEEventManager.TriggerEvent("GetPopulationMean");
    }
    public override void DrawOnClick()
    {
        _xValue = mouseTracker.transform.localPosition.x;
        _yValue = mouseTracker.transform.localPosition.y;
        // Maps the pointer position in the panel to graph units and rounds up to a bar index and
        // height. X counts from 1, and only in-range positions are drawn; a release anywhere ends
        // the stroke.
        _drawPosX = Mathf.Ceil(_xValue.Remap(-graphDrawPanel.rect.width / 2, graphDrawPanel.rect.width / 2, -_graphMaxX, _graphMaxX));
        _drawPosY = Mathf.Ceil(_yValue.Remap(-graphDrawPanel.rect.height / 2, graphDrawPanel.rect.height / 2, -_graphMaxY, _graphMaxY));
        if (!Input.GetMouseButton(0) || _drawPosX >= 1 && _drawPosX <= _graphMaxX && _drawPosY >= 0 && _drawPosY <= _graphMaxY)
        {
            if (Input.GetMouseButton(0))
            {
                turnOffPencilIcon();
                if (!_drawingHisto)
                {
                    // A snapshot of the heights is taken when a stroke starts, so the log can show
                    // before and after values.
                    _drawStartHisto = new System.Collections.Generic.List<Vector2>();
                    for (int i = 0; i < series.pointValues.Count; i++)
                    {
                        _drawStartHisto.Add(new Vector2(series.pointValues[i].x, series.pointValues[i].y));
                    }

                    _drawingHisto = true;
                }

                // Bars are stored in order starting at x=1, so bar x sits at index x-1.
                int pointIndex = (int)_drawPosX - 1;
                
                Vector2 targetValue = series.pointValues[pointIndex];
                // Only real changes count toward _increm and fire the update events.
                if (targetValue.y != _drawPosY)
                {
                    _increm++;
                    series.pointValues[pointIndex] = new Vector2(_drawPosX, _drawPosY);
                    HEEventManager.TriggerEvent("MatchGraph");      //need more time to build the graph
                    HEEventManager.TriggerEvent("GetPopulationMean");
                }
            }
            else if (_drawingHisto)
            {
                // On release, the heights before and after the stroke and the number of edits are
                // logged, then the stroke state is reset.
                string startPoints    = string.Join(", ", _drawStartHisto.Select(x => x.y.ToString()).ToArray());
                string endPoints    = string.Join(", ", series.pointValues.Select(x => x.y.ToString()).ToArray());
                GameScribe.Sheet.jotDown(GScode.UPDATE_ARRAY, _simDirector.gsWriter, 
                        "histogram", startPoints, endPoints, _increm);
                _increm = 0;
                _drawingHisto = false;
            }
        }
    }

    IEnumerator delayedSetAverageFishSize()
    {
        yield return new WaitForSeconds(0.3f);
        HEEventManager.TriggerEvent("SetAverageFishSize");
    }

    void turnOffPencilIcon()
    {
        if (_drawIcon.enabled)
            _drawIcon.enabled = false;
    }
}
