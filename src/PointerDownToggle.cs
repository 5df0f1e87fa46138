/*
 * Makes a Toggle flip on press. Unlike PointerDownButton, it calls no base OnPointerDown, so only
 * the click handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PointerDownToggle : Toggle
{

    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }
}
