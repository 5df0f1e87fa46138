/*
 * Makes a Button fire its click on press: OnPointerClick is emptied, and OnPointerDown runs the
 * base press handling and then the base click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PointerDownButton : Button {

    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        base.OnPointerClick(eventData);
    }

}
