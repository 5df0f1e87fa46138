/*
 * Fades and rotates an interval label's TextMeshPro text in response to three static events,
 * attached in OnEnable and detached in OnDisable. It fades to clear when the histogram completes.
 * On a switch-button state change it fades back to white, but only while the view mode is
 * HISTOGRAM. On a view change it turns to a z of -90 for the histogram, or back to its starting
 * rotation otherwise.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class IntervalText : MonoBehaviour {

    public TextMeshProUGUI _text;
    Vector3 _histogramRotation;
    Vector3 _freqTableRotation;

    // Use this for initialization
    void Start ()
    {
        // The rotation captured at Start is the frequency-table pose that rotateText returns to.
        _freqTableRotation = transform.rotation.eulerAngles;
        // The histogram view keeps the x and y angles and turns z to -90.
        _histogramRotation = new Vector3(_freqTableRotation.x, _freqTableRotation.y, -90);
        _text = GetComponent<TextMeshProUGUI>();
	}

    private void OnEnable()
    {
        DataCapsuleManager.OnHistogramComplete += fadeOut;
        SwitchButton.onStateChange += fadeIn;
        SimDirectorFTH.OnChangeView += rotateText;
    }

    private void OnDisable()
    {
        DataCapsuleManager.OnHistogramComplete -= fadeOut;
        SwitchButton.onStateChange-= fadeIn;
        SimDirectorFTH.OnChangeView -= rotateText;
    }

    public void fadeOut()
    {
        // No tween is started while the object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            // The tween starts from the current colour, so a fade started part-way through another
            // continues from the text's present colour.
            LeanTween.value(gameObject, _text.color, Color.clear, 1f).setOnUpdate((Color val) =>
            {
                _text.color = val;
            });
        }
    }

    public void rotateText(SimDirectorFTH.ViewMode vMode)
    {
        print("viewmode is: " + vMode);
        if (vMode == SimDirectorFTH.ViewMode.HISTOGRAM)
            LeanTween.rotateLocal(gameObject, _histogramRotation, 1f);
        else
            LeanTween.rotateLocal(gameObject, _freqTableRotation, 1f);
    }

    public void fadeIn()
    {
        // Only a state change made while in histogram view brings the text back.
        if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.HISTOGRAM)
        {
            print("fading in ");
            if (gameObject.activeInHierarchy)
            {
                LeanTween.value(gameObject, _text.color, Color.white, 1f).setOnUpdate((Color val) =>
                {
                    _text.color = val;
                });
            }
        }
    }
}
