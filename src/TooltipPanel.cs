/*
 * One tooltip in a chain. It fades its CanvasGroup in and out with LeanTween and reaches the next
 * panel through _nextPanel. Awake registers the object by name in the parent TooltipManager's
 * dictionary, so a TooltipManager must be an ancestor when any panel wakes. initTooltipPanel shows
 * the first panel, hides the rest and starts an endless up-and-down hover of 0.1 units. Closing
 * fades alpha to 0 over 0.2 seconds and deactivates the object only after every tween on it has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TooltipPanel : MonoBehaviour
{
    protected TooltipManager _tooltipManager;
    [SerializeField] private CanvasGroup _canvasGroup;
    private RectTransform _rectTransform;
    [SerializeField] private TooltipPanel _nextPanel;
    
    private string _message;
    private float _upPos;
    
    [SerializeField] protected bool isFirstPanel;
    [SerializeField] protected bool isLastPanel;

    private Vector3 _originalScale;

    public virtual void OnEnable()
    {

    }

    public virtual void OnDisable()
    {

    }

    public void Awake()
    {
        _tooltipManager = GetComponentInParent<TooltipManager>();
        _tooltipManager.tooltipDicionary.Add(gameObject.name, gameObject);
    }

    public void initTooltipPanel()
    {
        if(isFirstPanel)
        {
            gameObject.SetActive(true);
            showPanel();
        }
        else
        {
            gameObject.SetActive(false);
        }

        #region Y Hover Tween
        // The hover target is 0.1 above the position at init time; setLoopPingPong moves back and
        // forth between there and the start, 1.6 seconds each way.
        _upPos = transform.position.y + 0.1f;
        hover();
        #endregion
    }

    private void hover()
    {
        LeanTween.moveY(gameObject, _upPos, 1.6f).setLoopPingPong();
    }

    public virtual void showNextPanel()
    {
        if(isLastPanel == false)
        {
            // The successor is activated first, by looking up the GameObject stored under its
            // name. isLastPanel guards this, since a last panel has no _nextPanel to look up.
            _tooltipManager.tooltipDicionary[_nextPanel.name].SetActive(true);
            _nextPanel.showPanel();
        }
    }

    #region Show And Close Panel Methods

    #region Tooltip Panel Show Function
    public void showPanel()
    {
        // A close still fading the panel out would deactivate it once shown again, so it stops.
        StopAllCoroutines();
        LeanTween.value(gameObject, _canvasGroup.alpha, 1f, 0.2f).setOnUpdate((float a) =>
        {
            _canvasGroup.alpha = a;
        });
    }
    #endregion

    #region Tooltip Panel Close Function
    public void closePanel()
    {
        // An inactive object cannot start a coroutine, so closing a panel that is already hidden
        // is skipped.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(closePanelCoroutine());
        }
    }

    IEnumerator closePanelCoroutine()
    {
        // Cancels every tween on this object, the hover loop included. Otherwise the ping-pong
        // hover would keep isTweening true and the wait below would never end.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, _canvasGroup.alpha, 0f, 0.2f).setOnUpdate((float a) =>
        {
            _canvasGroup.alpha = a;
        });

        while (LeanTween.isTweening(gameObject))
        {
            yield return null;
        }

        gameObject.SetActive(false);
    }
    #endregion

    #endregion
}
