/*
 * Shows a popup above a slider while it is pressed. Pointer down fades the canvas group to 0.8
 * alpha and raises the image by its own height over 0.1 s. Pointer up fades it to 0 and returns it
 * to local y 0. Start hides it, and pressing a non-interactable slider shows nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderPopup : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    [SerializeField] Image _popupImage;
    [SerializeField] CanvasGroup _popupCanvasGroup;

    [SerializeField] Slider _slider;

    public bool isInteractable = true;

    void Start()
    {
        hidePopup();
    }

    //show popup cloud
    public void  showPopup(){   
        LeanTween.value(_popupCanvasGroup.gameObject, 0f, 0.8f, 0.1f).setOnUpdate((float _a) => { _popupCanvasGroup.alpha = _a; });
        LeanTween.moveLocalY(_popupImage.gameObject, _popupImage.rectTransform.rect.height, .1f);
    }

    //hides popup cloud
    public void hidePopup(){
        // The fade starts from the popup's current opacity, so a hidden popup stays hidden.
        LeanTween.value(_popupCanvasGroup.gameObject, _popupCanvasGroup.alpha, 0f, 0.1f).setOnUpdate((float _a) => { _popupCanvasGroup.alpha = _a; });
        LeanTween.moveLocalY(_popupImage.gameObject, 0f, .1f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if ( _slider.interactable )
            showPopup();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        hidePopup();
    }

}
