/*
 * Manages one UI Toggle's animator flag and its one-time unlocking. Start caches the Toggle and
 * Animator and sets FirstTimeAwake only on the object named Population1; setFirstTimeAwakeFalse
 * clears that flag. unlock makes the toggle interactable on its first call. After that, _unlocked
 * makes every later call do nothing, even if interactable was switched off elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleClick : MonoBehaviour
{
    private Animator _animator;
    private Toggle _toggle;
    
    public bool alreadySelected;
    private bool _unlocked;
    public bool allHistogramsInPosition;

    #region Toggle Dimness Variables

    public float secondsToDisableAllAfterClick = 2f;

    #endregion

    // Start is called before the first frame update
    void Start()
    {
        _toggle = GetComponent<Toggle>();
        _animator = GetComponent<Animator>();

        if(gameObject.name == "Population1")
        {
            _animator.SetBool("FirstTimeAwake", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unlocks the toggle to be selectable only once per live sim.
    /// </summary>
    public void unlock()
    {
        if (!_unlocked)
        {
            _toggle.interactable = true;
            _unlocked = true;
        }
    }

    public void setFirstTimeAwakeFalse()
    {
        _animator.SetBool("FirstTimeAwake", false);
    }

    private void CheckInteractable()
    {

    }

    /// <summary>
    /// Alpha is 1 when the toggle is on but not interactable, or off but interactable, and 0.1 when
    /// it is off and not interactable. On and interactable matches neither branch, so alpha is left
    /// as it was.
    /// </summary>
    private void CheckCircleDimness()
    {
        if (_toggle.isOn && !_toggle.interactable || 
            !_toggle.isOn && _toggle.interactable)
        {
            GetComponentInChildren<CanvasGroup>().alpha = 1f;
        }
        else if (!_toggle.interactable && !_toggle.isOn)
        {
            GetComponentInChildren<CanvasGroup>().alpha = 0.1f;
        }
    }
}
