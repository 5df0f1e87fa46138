/*
 * Copies the current values of two sliders into two text labels, once at start and again on each
 * call to the public matchText.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FDistXAxisLabel : MonoBehaviour
{
        [SerializeField] Slider _d1Slider;
        [SerializeField] Slider _d2Slider;

        [SerializeField] TextMeshProUGUI _d1Text;
        [SerializeField] TextMeshProUGUI _d2Text;

        void Start() {
                matchText();
        }

        public void matchText()
        {
               _d1Text.text = _d1Slider.value.ToString();
               _d2Text.text = _d2Slider.value.ToString();
        }
}
