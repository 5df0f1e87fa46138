/*
 * Shows a prepared histogram image instead of a built one. The sprite is picked from an array by
 * the slider value each time the slider is released, and it fades in when the data capsules report
 * a finished histogram.
 */
using UnityEngine;
using UnityEngine.UI;


public class FakeHistogram : MonoBehaviour {

  public Slider histogramSlider;
  public Sprite [] imageSprites;
  private Image _histogramImage;


  void OnEnable() {
    DataCapsuleManager.OnHistogramComplete += showHistogramImage;
    SliderPointerUp.sliderReleased += changeImage;

  }

  void OnDisable() {
    DataCapsuleManager.OnHistogramComplete -= showHistogramImage;
    SliderPointerUp.sliderReleased -= changeImage;
  }
	// Use this for initialization
	void Start () {
    _histogramImage = GetComponent<Image>();
    changeImage();
	}
	
	// Update is called once per frame
	void Update () {
	}

  private void changeImage() {
    // The slider value is truncated to an index, so sprite i shows for values from i up to i+1;
    // the slider's range must stay within the array.
    _histogramImage.sprite = imageSprites[(int)histogramSlider.value];
  }

  public void toggleHistogramImage() {
    if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.HISTOGRAM) {
      _histogramImage.enabled = true;
    }
    else {
      LeanTween.alpha(_histogramImage.rectTransform, 0f, 1f);
      _histogramImage.enabled = false;
    }
  }

  public void showHistogramImage() {
      LeanTween.alpha(_histogramImage.rectTransform, 1f, 1f);
  }

}
