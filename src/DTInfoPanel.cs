/*
 * Slides an info panel with a toggle: on moves its local y to 0 and off moves it to the mask's
 * height plus 0.1. Each move takes 0.5 s with an expo ease-out through LeanTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DTInfoPanel : MonoBehaviour
{
    [SerializeField]
    private Toggle _infoPanelToggle;

    [SerializeField]
    private Image _infoPanel;

    [SerializeField]
    private Image _infoPanelMask;

    public void toggleInfoPanel()
    {
        if (_infoPanelToggle.isOn)
        {
            showInfoPanel();
        }

        else
        {
            hideInfoPanel();
        }
    }

    private void showInfoPanel()
    {
        LeanTween.moveLocalY(_infoPanel.gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutExpo); 
    }

    private void hideInfoPanel()
    {
        LeanTween.moveLocalY(_infoPanel.gameObject, _infoPanelMask.rectTransform.rect.height + 0.1f, 0.5f).setEase(LeanTweenType.easeOutExpo);
    }
}
