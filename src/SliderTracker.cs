/*
 * Measures one drag of a slider for logging. Pointer down records the start value and time and
 * zeroes the change counter. Each value change during the drag adds one to it. Pointer up records
 * the end value and elapsed time, then hands this tracker to the parent SimDirector, which logs
 * name, start, end and count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderTracker : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private int _count = 0;
    private string _sliderName;
    private Slider _slider;
    private float _startValue;
    private float _endValue;
    private int _startTime;
    private int _totalTime;

    [SerializeField] SimDirector _simDirector;


    private void Start()
    {
        _slider = GetComponent<Slider>();
        _slider.onValueChanged.AddListener((a) => { ValueChangeCheck(); });
        _sliderName = _slider.gameObject.name;
        // Replaces any inspector value with the nearest SimDirector up the hierarchy.
        _simDirector = GetComponentInParent<SimDirector>();
    }
    
    public string sliderName{
    	get{ return _sliderName;}
    }

    public int slideCount{
    	get{ return _count;}
    }

    public float startValue{
    	get{ return _startValue;}
    }

    public float endValue{
    	get{ return _endValue;}
    }

    public int totalTime{
    	get{ return _totalTime;}
    }

    public delegate void PointerDownAction();
    public void OnPointerDown(PointerEventData eventData)
    {
        _startValue = _slider.value;
        _endValue = 0f;
        _startTime = _simDirector.getTimer();
        _totalTime = 0;
        _count = 0;
    }
    
    public void ValueChangeCheck()
    {
        _count++;
    }

    public delegate void PointerUpAction();
    public void OnPointerUp(PointerEventData eventData)
    {
        _endValue = _slider.value;
        // Elapsed milliseconds; e.g. down at 12000 and up at 12850 gives 850.
        _totalTime = _simDirector.getTimer() - _startTime;
        _simDirector.sliderTrackerUp(this);
    }
}
