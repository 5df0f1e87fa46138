/*
 * Shows a TooltipPanel while the mouse is inside this RectTransform and fades it out when the
 * mouse leaves. The check runs each frame, but only while a panel is assigned and _tooltipToggle
 * is on. checkMousePos compares the mouse's world position with the rect's centre, plus or minus
 * half its size scaled by _canvasScale. isShowingTooltip keeps show and close from repeating every
 * frame. The close coroutine clears that flag at once and deactivates the panel 0.2 seconds later,
 * leaving time for the panel's own fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TooltipHoverZone : MonoBehaviour
{
    [SerializeField] private TooltipPanel _tooltipPanel;
    /// <summary>
    /// The field starts at SimCanvasAttributes.canvasScale, but a value serialized in the inspector
    /// replaces it.
    /// </summary>
    [SerializeField] protected float _canvasScale = SimCanvasAttributes.canvasScale;
    protected RectTransform _rectTransform;

    private bool mouseExit;
    public Toggle _tooltipToggle;
    private bool isShowingTooltip;

    // Start is called before the first frame update
    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only _tooltipPanel is checked for null, so _tooltipToggle must be assigned.
        if(_tooltipPanel != null && _tooltipToggle.isOn)
        {
            checkMousePos();
        }
    }


    public void showTooltipPanel()
    {
        if(isShowingTooltip == false)
        {
            _tooltipPanel.gameObject.SetActive(true);
            _tooltipPanel.showPanel();
            isShowingTooltip = true;
        }
    }

    public void closeTooltipPanel()
    {
        if(isShowingTooltip == true)
        {
            _tooltipPanel.closePanel();
            StartCoroutine(closeTooltipPanelCoroutine());
        }
    }

    protected IEnumerator closeTooltipPanelCoroutine()
    {
        // Cleared before the wait so a mouse re-entry within the 0.2 seconds can show the panel
        // again. StopAllCoroutines in checkMousePos then cancels the pending deactivation.
        isShowingTooltip = false;
        yield return new WaitForSeconds(0.2f);
        _tooltipPanel.gameObject.SetActive(false);
    }

    public virtual void checkMousePos()
    {
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Example: width 200, scale 0.01 and centre x 5 give an x band from 4 to 6. The
        // comparisons are strict, so a point exactly on an edge counts as outside.
        if(
         mousePos.x < _rectTransform.position.x + (_rectTransform.rect.width * _canvasScale / 2) &&
         mousePos.x > _rectTransform.position.x - (_rectTransform.rect.width * _canvasScale / 2) &&
         mousePos.y < _rectTransform.position.y + (_rectTransform.rect.height * _canvasScale / 2) &&
         mousePos.y > _rectTransform.position.y - (_rectTransform.rect.height * _canvasScale / 2)   
          )
        {
            // Stops a close coroutine that is already running (StopCoroutine with a new enumerator
            // would not), the only kind this zone starts.
            StopAllCoroutines();
            showTooltipPanel();
        }
        else
        {
            closeTooltipPanel();
        }
    }


}
