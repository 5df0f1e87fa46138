/*
 * Shows tooltips as the base class does, then broadcasts "StartTooltips" so the CLT tooltip panels
 * initialise.
 */
using UnityEngine;
using TMPro;

public class CLTTooltipManager : TooltipManager
{
    protected override void showTooltips() { base.showTooltips(); CLTEventManager.TriggerEvent("StartTooltips"); }
}
