using UnityEngine;
using UnityEngine.UI;

    public class OSTTPopulationMeanSliderManager : MonoBehaviour
    {
        [SerializeField] private GameObject _sampleMeanTextBubble;
        [SerializeField] private Slider _popMeanSlider;

        /// <summary>
        /// Set Population Mean Slider to new postion, correct value, and to be centered around the new sample mean
        /// </summary>
        public void setPopMeanSliderAttributes(float realMean)
        {
            // The slider covers sample mean ± 4; with a mean of 10.3 that is 6.3..14.3.
            float diffFromSampleMean = 4f;

            // Lines the slider up horizontally under the sample-mean bubble, keeping its own
            // height.
            _popMeanSlider.transform.position = new Vector2(_sampleMeanTextBubble.transform.position.x, _popMeanSlider.transform.position.y);
            // The range moves first and the value is set in it, so a new mean outside the old range
            // is not clamped to the old limits; the handle sits at the mean.
            _popMeanSlider.minValue = realMean - diffFromSampleMean;
            _popMeanSlider.maxValue = realMean + diffFromSampleMean;
            _popMeanSlider.value = realMean;
        }

        public void clearResultsText()
        {
            OSTTEventManager.TriggerEvent("ClearResultsText");
        }
    }
