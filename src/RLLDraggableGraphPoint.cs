/*
 * A draggable graph point that refreshes the regression after it moves and highlights itself
 * together with its data row. Highlighting first fires "TurnOffHighlights", which clears every
 * subscribed point and row and stops their pulsing. Only then does it light this point and its
 * row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RLLDraggableGraphPoint : DraggableGraphPoint
{

    [SerializeField] RLLScatterPlot _rllScatterPlot;
    [SerializeField] Image _highlightImage;
    [SerializeField] bool _isHighlighted = false;
    [SerializeField] Color _origHiglightColor;
    [SerializeField] RLEDataRow _dataRow;

    void OnEnable()
    {
        RLEEventManager.StartListening("TurnOffHighlights", turnOffHighlight);
    }

    void OnDisable()
    {
        RLEEventManager.StopListening("TurnOffHighlights", turnOffHighlight);
    }
    void Start()
    {
        pulse();
    }

    public void changeBestFitGraphLine()
    {
        _rllScatterPlot.doInitialCalculations();
        bestFitGraphLine.setLinePointsAndDrawLine();
        _rllScatterPlot.updateDisplayNumbers();
    }

    public void turnOnHighlight()
    {
        // Must come before lighting, because this point also listens to "TurnOffHighlights" and
        // would otherwise clear its own new highlight.
        turnOffAllHighlights();
        _dataRow.turnOnHighlight();
        // Lighting restores the stored highlight color, and turnOffHighlight hides it by setting
        // Color.clear.
        _highlightImage.color = _origHiglightColor;
    }

    public void turnOffAllHighlights()
    {
        RLEEventManager.TriggerEvent("TurnOffHighlights");
    }

    void turnOffHighlight()
    {
        // Every point that gets this event stops the pulse it started in Start.
        stopPulse();
        _highlightImage.color = Color.clear;
    }
}
