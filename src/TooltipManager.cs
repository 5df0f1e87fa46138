/*
 * Runs a step-through tour of the TooltipPanel children, driven by one toggle and a next button.
 * Turning the toggle on slides the button into view and fades in firstTooltipPanel. Turning it off
 * closes every panel, slides the button away and resets the index. showNextTip asks the current
 * panel to show its successor, closes the current one and advances. On the last panel it ends the
 * tour and turns the toggle off. The count text shows the 1-based position against the number of
 * panels found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TooltipManager : MonoBehaviour
{
    [SerializeField] private Toggle _tooltipToggle;

    [SerializeField] private TooltipPanel firstTooltipPanel;
    /// <summary>
    /// Replaced in Start by GetComponentsInChildren, which without includeInactive leaves out any
    /// panel inactive at that moment, both from stepping and from the count.
    /// </summary>
    [SerializeField] private TooltipPanel[] _tooltipPanels = new TooltipPanel[0];

    [SerializeField] private Button _nextTooltipButton;
    [SerializeField] private Image _tooltipButtonMask;
    [SerializeField] private TextMeshProUGUI _tooltipCountText;

    private TooltipPanel _currentTooltipPanel;
    private int _currentTooltipIndex;

    /// <summary>
    /// Filled by each TooltipPanel's Awake under its GameObject name, so panel names must be unique
    /// or Dictionary.Add throws.
    /// </summary>
    public Dictionary<string, GameObject> tooltipDicionary = new Dictionary<string, GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        _tooltipPanels = GetComponentsInChildren<TooltipPanel>();
    }

    #region Toggle Showing Tooltips

    public void toggleTooltips()
    {
        if(_tooltipToggle.isOn)
        {
            showTooltips();
        }
        else
        {
            hideTooltips();
        }
    }

    protected virtual void showTooltips()
    {
        showTooltipButton();

        // Show first tooltip
        firstTooltipPanel.gameObject.SetActive(true);
        firstTooltipPanel.showPanel();
        setTooltipCountText();
    }

    public void hideTooltips()
    {
        // Call method in each tooltip panel to disable it
        for (int i = 0; i < _tooltipPanels.Length; i++)
        {
            _tooltipPanels[i].closePanel();
        }   

        // Hide next tooltip button
        hideTooltipButton();

        // Reset tooltip index to 0
        resetTooltipIndex();
    }

    private void showTooltipButton()
    {
        LeanTween.moveLocalY(_nextTooltipButton.gameObject, 0f, 0.5f).setEase(LeanTweenType.easeOutExpo);
        _nextTooltipButton.interactable = true;
    }

    private void hideTooltipButton()
    {
        // The button moves to the mask's height plus 0.1 in local y, and showTooltipButton returns
        // it to 0; both tweens take 0.5 seconds.
        LeanTween.moveLocalY(_nextTooltipButton.gameObject, _tooltipButtonMask.rectTransform.rect.height + 0.1f, 0.5f).setEase(LeanTweenType.easeOutExpo);
        _nextTooltipButton.interactable = false;
    }
    #endregion

    #region Next Tooltip Functionality
    public void showNextTip()
    {
        // Example: with 4 panels, indexes 0 to 2 advance and index 3 takes the else branch.
        // Setting isOn false there also raises the Toggle's value-changed event.
        if (_currentTooltipIndex < _tooltipPanels.Length - 1)
        {
            // The panel's own _nextPanel link decides which panel appears next; the index only
            // counts steps and picks which panel to close.
            _tooltipPanels[_currentTooltipIndex].showNextPanel();
            _tooltipPanels[_currentTooltipIndex].closePanel();

            _currentTooltipIndex++;
            setTooltipCountText();
        }
        else
        {
            hideTooltips();
            _tooltipToggle.isOn = false;

        }

    }

    public void resetTooltipIndex()
    {
        _currentTooltipIndex = 0;
    }

    #endregion

    #region Tooltip Count Text

    private void setTooltipCountText()
    {
        _tooltipCountText.text = (_currentTooltipIndex + 1) + " of " + _tooltipPanels.Length;
    }
    #endregion

}
