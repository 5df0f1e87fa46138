/*
 * Each frame, this pins the slider at 4 and blocks input while SimDirectorFTH's shared view mode
 * is FREQUENCY_TABLE, and unblocks it in any other mode. Releasing the pointer raises the static
 * sliderReleased event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderPointerUp : MonoBehaviour, IPointerUpHandler
{
    private Slider _slider;

    public delegate void PointerUpAction ();
    public static event PointerUpAction sliderReleased;

    // Start is called before the first frame update
    void Start()
    {
        _slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if ( SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.FREQUENCY_TABLE )
        {
            _slider.value = 4;
            _slider.interactable = false;
        }
        else
            _slider.interactable = true;
    }

    public void OnPointerUp( PointerEventData eventData )
    {
        sliderReleased.Invoke();
    }
}
