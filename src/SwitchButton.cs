/*
 * A two-position switch. When interactable, changeState logs the flip, moves the switch to the
 * other side and raises the static onStateChange event. switchLeft and switchRight slide the knob
 * over 0.4 s and swap the shown icon; each does nothing when the switch is already on that side.
 * Setting IsInteractable also fades the knob to half or full opacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour
{
    public delegate void ChangeStateEvent();
    public static event ChangeStateEvent onStateChange;
    public Image switchCircle;
    public RectTransform leftPos;
    public RectTransform rightPos;
    
    public Image leftImage;
    public Image rightImage;
    public Image seenIcon;
    public SwitchState switchState;

    public string leftLabel;
    public string rightLabel;

    bool _isInteracable;

    /// <summary>
    /// The backing field starts false, so changeState does nothing until something sets this to
    /// true.
    /// </summary>
    public bool IsInteractable{
        get{return _isInteracable;} 
        set{_isInteracable = value; setInteractableColor(_isInteracable);}
    }
    
    [SerializeField] protected SimDirector _simDirector;

    float _switchMovementTime= .4f;


    public enum SwitchState {LEFT, RIGHT};

    // Start is called before the first frame update
    void Start(){
    }

    public void changeState(){
        if(IsInteractable){
            if(switchState == SwitchState.LEFT){
                // The log records the label of the side being switched to, not the side being
                // left.
                GameScribe.Sheet.jotDown(GScode.FLIP_SWITCH, _simDirector.gsWriter, gameObject.name, rightLabel);
                switchRight();
            }
            else{
                GameScribe.Sheet.jotDown(GScode.FLIP_SWITCH, _simDirector.gsWriter, gameObject.name, leftLabel);
                switchLeft();
            }
            // Raised only when someone listens; switchLeft and switchRight called directly raise
            // no event.
            if (onStateChange != null)
                onStateChange();
        }
    }

    public void switchLeft(){
        if (switchState != SwitchState.LEFT){
            LeanTween.move(switchCircle.rectTransform, leftPos.localPosition, _switchMovementTime).setEase(LeanTweenType.easeOutSine);
            StartCoroutine(switchImage(leftImage));

            // The state changes at once, before the tween and the icon swap finish, so a call made
            // during the animation already sees the new side.
            switchState = SwitchState.LEFT;
        }
    }

    public void switchRight(){
        if (switchState != SwitchState.RIGHT){
            LeanTween.move(switchCircle.rectTransform, rightPos.localPosition, _switchMovementTime).setEase(LeanTweenType.easeOutSine);
            StartCoroutine(switchImage(rightImage));
            
            switchState = SwitchState.RIGHT;
        }
    }

    /// <summary>
    /// Shrinks the icon to zero and waits for that tween to end, then swaps the sprite and grows
    /// the icon back, so the sprite changes while the icon is invisible.
    /// </summary>
    IEnumerator switchImage(Image imageToSwitchTo)
    {
        LeanTween.scale(seenIcon.gameObject, Vector3.zero, 0.1f);
        while (LeanTween.isTweening(seenIcon.gameObject))
            yield return null;
        seenIcon.sprite = imageToSwitchTo.sprite;
        LeanTween.scale(seenIcon.gameObject, Vector3.one, 0.1f);
    }

    void setInteractableColor(bool isInteractable)
    {
        if (!isInteractable)
        {
            LeanTween.alpha(switchCircle.rectTransform, 0.5f, 0.1f);
        }
        else
        {
            LeanTween.alpha(switchCircle.rectTransform, 1f, 0.1f);
        }
    }
}
