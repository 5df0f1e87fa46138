/*
 * Shows tooltips, then raises "StartTooltips" so the panels can start.
 */
using UnityEngine;
using UnityEngine.Events;

public class HETooltipManager : TooltipManager
{
    protected override void showTooltips() { base.showTooltips(); HEEventManager.TriggerEvent("StartTooltips"); }
}
