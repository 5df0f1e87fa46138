/*
 * Enables and disables the take-sample button and the confidence-level and sample-size sliders
 * together. The button alone is enabled two seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CIInteractablesManager : MonoBehaviour
{
	[SerializeField] Button _takeSampleButton;
	[SerializeField] Slider _confidenceLevelSlider;
	[SerializeField] Slider _sampleSizeSlider;


	
	// Start is called before the first frame update
	void Start()
	{
		StartCoroutine(delayedSetTakeSampleButtonInteractable());
	}

	// Update is called once per frame
	void Update()
	{
		
	}
	/// <summary>
	/// Sets all three controls to the same state; the two-second delay started in Start can still
	/// enable the button later.
	/// </summary>
	public void setAllInteractables(bool isInteractable)
	{
		_takeSampleButton.interactable = isInteractable;
		_confidenceLevelSlider.interactable = isInteractable;
		_sampleSizeSlider.interactable = isInteractable;
	}
	IEnumerator delayedSetTakeSampleButtonInteractable()
	{
		yield return new WaitForSeconds(2f);
		setTakeSampleButtonInteractable(true);
	}
	public void setTakeSampleButtonInteractable(bool isInteractable)
	{
		_takeSampleButton.interactable = isInteractable;
	}
}
