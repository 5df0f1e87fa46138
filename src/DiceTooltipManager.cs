/*
 * Shows tooltips as the base class does, then broadcasts "StartTooltips" through DiceEventManager
 * for the dice panels.
 */
using UnityEngine;
using TMPro;

public class DiceTooltipManager : TooltipManager
{
    protected override void showTooltips() { base.showTooltips(); DiceEventManager.TriggerEvent("StartTooltips"); }
}
