/*
 * Deactivates the first active object tagged TooltipCanvas when tooltipsOn is false; otherwise, or
 * if none exists, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MasterTooltipManager : MonoBehaviour
{
	public bool tooltipsOn;

    public void checkTooltips()
    {
        GameObject tooltipCanvas = GameObject.FindGameObjectWithTag("TooltipCanvas");

         if(tooltipCanvas != null && tooltipsOn == false)
        {
            tooltipCanvas.SetActive(false);
        }
    }

}
