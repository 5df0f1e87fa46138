using UnityEngine;
using TMPro;

public class DiceTooltipPanel : TooltipPanel
{
    //NOTE, tooltips are inheriting from this class.  If you turn these on or off in the future you could cut off inheritance

    public override void OnEnable()
    {
        // Ties tooltip startup to the dice event bus.
        DiceEventManager.StartListening("StartTooltips", initTooltipPanel);
    }

    public override void OnDisable()
    {
        DiceEventManager.StopListening("StartTooltips", initTooltipPanel);
    }

    private void Start()
    {
    }

}
