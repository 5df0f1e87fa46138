/*
 * Releasing the pointer on the slider while it is interactable fires "Clear", which the sample
 * taker handles by hiding its groups and zeroing the sample-means graph.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CLTSliderPointerUp : MonoBehaviour, IPointerUpHandler
{
    public delegate void PointerUpAction();

    [SerializeField]
    private Slider _slider;

    public void OnPointerUp(PointerEventData eventData)
    {
        if(_slider.interactable)
        {
            CLTEventManager.TriggerEvent("Clear");//this is how you call an eventmanager event
        }
        
    }


}
