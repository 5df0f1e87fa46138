using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HETooltipPanel : TooltipPanel  
{
    public override void OnEnable()
    {
        HEEventManager.StartListening("StartTooltips", initTooltipPanel);        
    }

    public override void OnDisable()
    {
        HEEventManager.StopListening("StartTooltips", initTooltipPanel);
    }

    void Start()
    {
    }

    /// <summary>
    /// Closing the last panel raises "changeTooltipStatus"; other panels close and show the next one.
    /// </summary>
    public override void showNextPanel()
    {
        closePanel();
        if (!isLastPanel)
        {
            base.showNextPanel();
        }
        else//last panel was closed
        {
            HEEventManager.TriggerEvent("changeTooltipStatus");
        }
    }
}
