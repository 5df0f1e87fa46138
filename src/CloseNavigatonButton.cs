/*
 * Controls a navigation overlay and a button. It fades the overlay's canvas group out, shows or
 * hides this object, and turns the button back on after a one-second delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CloseNavigatonButton : MonoBehaviour {
	public Button button;
	[SerializeField]
	CanvasGroup _simNavCanvasGroup;

	// Use this for initialization
	void Start () {
		// Overwrites any inspector-assigned group with the canvas group on the scene object named
		// "NavigationBackground".
		_simNavCanvasGroup = GameObject.Find("NavigationBackground").GetComponent<CanvasGroup>();
	}

	public void hideNavButtons() {
		
		LeanTween.value(this.gameObject, _simNavCanvasGroup.alpha, 0, 0.1f).setOnUpdate(
		(float _a)=>{
				_simNavCanvasGroup.alpha = _a;
			}
		);
		// Raycasts are blocked off at once, while the alpha takes 0.1 s to reach 0, so the overlay
		// stops taking clicks before it has faded.
		_simNavCanvasGroup.blocksRaycasts = false;
	}

	public void hideMenu() {
		this.gameObject.SetActive(false);
	}

	public void showMenu() {
		this.gameObject.SetActive(true);
	}
	
	IEnumerator delayedSetButtonInteractableCoroutine() {
		yield return new WaitForSeconds(1);
		button.interactable = true;
	}

	public void delayedSetButtonInteractable() {
		StartCoroutine(delayedSetButtonInteractableCoroutine());
	}
}
