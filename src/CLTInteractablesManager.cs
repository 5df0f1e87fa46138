/*
 * Turns groups of simulation controls on or off together: the sample-size slider with its popup,
 * every distribution toggle, and the drawable bar chart. Each method writes the same flag to every
 * control in its group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class CLTInteractablesManager : MonoBehaviour {

	//=========================================================================
	//                               Sliders
	//=========================================================================
	[SerializeField]
	Slider _sampleSizeSlider;

	[SerializeField]
	SliderPopup _sampleSizeSliderPopup;
	
	//=========================================================================
	//                                 Toggles
	//=========================================================================
	[SerializeField]
	Toggle[] _distributionToggles;

	//=========================================================================
	//                                  Draw
	//=========================================================================
	[SerializeField]
	CLTDrawableBarChart _cltDrawableBarChart;


	/// <summary>
	/// The slider and its popup are set together so the popup can't stay usable while the slider is
	/// locked.
	/// </summary>
	public void setSampleSizeSliderInteractable(bool isInteractable) {
		_sampleSizeSlider.interactable = isInteractable;
		_sampleSizeSliderPopup.isInteractable = isInteractable;
	}

	/// <summary>
	/// Walks the whole inspector-assigned toggle array and gives each toggle the same interactable
	/// value.
	/// </summary>
	public void setDistributionTogglesInteractable(bool isInteractable) {
		for (int i = 0; i < _distributionToggles.Length; i++) {
			_distributionToggles[i].interactable = isInteractable;	
		}
	}

	/// <summary>
	/// Only sets the chart's isInteractable flag; unlike setDrawableOn/Off on the chart itself, it
	/// neither fires "Clear" nor shows or hides the draw icon.
	/// </summary>
	public void setDrawableBarChartInteractable(bool isInteractable) {
		_cltDrawableBarChart.isInteractable = isInteractable;
	}

}
