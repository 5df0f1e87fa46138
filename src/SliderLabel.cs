/*
 * Keeps a TextMeshPro label on a slider handle in step with the slider. Start finds the parent
 * Slider and its own text, then rewrites the text on every value change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class SliderLabel : MonoBehaviour, IPointerUpHandler
{
	[Header("Put me on the text gameobject of the slider handle. Please and thank you.")]
    public Slider slider;

    public TextMeshProUGUI label;

    // Start is called before the first frame update
    void Start()
    {
    	slider = gameObject.GetComponentInParent<Slider>();
        label = gameObject.GetComponent<TextMeshProUGUI>();

        slider.onValueChanged.AddListener((a) => { valueChangeCheck(); });
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        print("Released");
    }

    void valueChangeCheck(){
    	// Shows the raw float with no rounding.
    	label.text = (slider.value).ToString();
    }
}
