/*
 * Turns UI controls on and off in response to FTHEventManager events. A new population flips the
 * switch-view control to its left state and disables the switch-view and autofill buttons.
 * Autofill re-enables switch-view and the bins slider. Each CheckAllInCorrectBin event either
 * enables every control once all tracked items sit in their correct groups, or disables
 * switch-view and the slider. FTHPopulationBin fills and clears activeDataItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class FTHInteractablesManager: MonoBehaviour
{
	[SerializeField] Button _switchViewButton;
	[SerializeField] SwitchButton _fthSwitchButton;
	[SerializeField] Button _autofillButton;
	[SerializeField] Toggle _popToggle1;
	[SerializeField] Toggle _popToggle2;
	[SerializeField] Toggle _popToggle3;
	[SerializeField] Slider _numBinsSlider;
	[SerializeField] SliderPopup _numBinsSliderPopup;

	[SerializeField] FTHPopulationBin _fthPopulationBin;
	[SerializeField] FTHSampleGroupManager _fthSampleGroupManager;

	public List<FTHDataItem> activeDataItems;

/// <summary>
/// Each subscription here has a matching StopListening in OnDisable, so a disabled manager receives
/// no events.
/// </summary>
private void OnEnable()
    {
        FTHEventManager.StartListening("CheckAllInCorrectBin", checkAllDataItemsInCorrectBin);
        // NewPopulation has three listeners here. Together they leave the view on its left side
        // with both buttons disabled until the items are placed again.
        FTHEventManager.StartListening("NewPopulation", switchViewButtonLeft);
        FTHEventManager.StartListening("NewPopulation", setSwitchViewButtonInteractableFalse);
        FTHEventManager.StartListening("NewPopulation", setAutofillButtonInteractableFalse);
        FTHEventManager.StartListening("Autofill", setSwitchViewButtonInteractableTrue);
         FTHEventManager.StartListening("Autofill", setNumBinsSliderInteractableTrue); // need to be able to be interacted with after autofill
        
        
    }

    private void OnDisable()
    {
        FTHEventManager.StopListening("CheckAllInCorrectBin", checkAllDataItemsInCorrectBin);
        FTHEventManager.StopListening("NewPopulation", switchViewButtonLeft);
        FTHEventManager.StopListening("NewPopulation", setSwitchViewButtonInteractableFalse);
        FTHEventManager.StopListening("NewPopulation", setAutofillButtonInteractableFalse);
         FTHEventManager.StopListening("Autofill", setSwitchViewButtonInteractableTrue);
         FTHEventManager.StopListening("Autofill", setNumBinsSliderInteractableTrue);
        
        
    }

	// ------------------------ Interactables checks and doers --------------------------

	public void setAutofillButtonInteractable(bool isInteractable)
	{
		_autofillButton.interactable = isInteractable;
	}

	public void setSwitchViewButtonInteractable(bool isInteractable)
	{
        // The Button and the SwitchButton are set together so their states never diverge.
        _switchViewButton.interactable = isInteractable;
        _fthSwitchButton.IsInteractable = isInteractable;
	}

    public void setAutofillButtonInteractableFalse()
	{
        setAutofillButtonInteractable(false);
	}

    public void setSwitchViewButtonInteractableTrue()
	{
        setSwitchViewButtonInteractable(true);
	}

	public void setSwitchViewButtonInteractableFalse()
	{
        setSwitchViewButtonInteractable(false);
	}

    public void setNumBinsSliderInteractableTrue()
	{
		setNumBinsSliderInteractable(true);
	}

	public void setNumBinsSliderInteractable(bool isInteractable)
	{
		_numBinsSlider.interactable = isInteractable;
        // The slider and its popup are kept in the same interactable state.
        _numBinsSliderPopup.isInteractable = isInteractable;
	}
	

	// used only for showing the frequency table button
	void checkAllDataItemsInCorrectBin()
	{
		// With no active items nothing changes, so the controls keep their current state while a
		// population is still spawning or has just been cleared.
		if (activeDataItems.Count > 0)
		{
            bool allDataItemsInCorrectBin = activeDataItems.All(dataItem => dataItem.inCorrectGroup == true);

            if (allDataItemsInCorrectBin)
            {
                setSwitchViewButtonInteractable(true);
                setAutofillButtonInteractable(true);
				setPopTogglesInteractable(true);
				setNumBinsSliderInteractable(true);
            }
            else
            {
                // Only switch-view and the slider are turned off; autofill and the population
                // toggles keep whatever state they had.
                setSwitchViewButtonInteractable(false);
                setNumBinsSliderInteractable(false);
            }
		}
	}

	void switchViewButtonLeft()
	{
		_fthSwitchButton.switchLeft();
	}

	//  ----------------------------- Pop Toggles --------------------------------

	public void setPopTogglesInteractable(bool isInteractable)
	{
		_popToggle1.interactable = isInteractable;
		_popToggle2.interactable = isInteractable;
		_popToggle3.interactable = isInteractable;
	}

	public void setPopTogglesInteractableFalse()
	{
		setPopTogglesInteractable(false);
	}
}
