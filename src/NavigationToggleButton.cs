/*
 * Shows or hides the sim navigation panel by fading its CanvasGroup alpha over 0.1 s and switching
 * raycast blocking. isShowingNavButtons decides which of the two toggleNavButtons calls next.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//The super navigation buttons - menu, utilities, home, info

public class NavigationToggleButton : MonoBehaviour {

    [SerializeField]
    private CanvasGroup _simNavCanvasGroup;
	bool isShowingNavButtons = true;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void toggleNavButtons(){
		if (isShowingNavButtons) {
			hideNavButtons ();
		} else {
			showNavButtons ();
		}
	}

	public void showNavButtons(){
        LeanTween.value(gameObject, _simNavCanvasGroup.alpha, 0.9f, 0.1f).setOnUpdate((float _a) => {
            _simNavCanvasGroup.alpha = _a;
        });
        // Raycast blocking changes at once while the alpha is still fading, so the buttons stop or
        // start taking clicks immediately.
        _simNavCanvasGroup.blocksRaycasts = true;
		isShowingNavButtons = true;
	}

	public void hideNavButtons(){
        LeanTween.value(gameObject, _simNavCanvasGroup.alpha, 0f, 0.1f).setOnUpdate((float _a) => {
            _simNavCanvasGroup.alpha = _a;
        });
        _simNavCanvasGroup.blocksRaycasts = false;
		isShowingNavButtons = false;
	}

	/// <summary>
	/// Deactivates this whole object, apart from the fade of the canvas group.
	/// </summary>
	public void hideMenu(){
		this.gameObject.SetActive (false);
	}

	public void showMenu(){
		this.gameObject.SetActive (true);
	}
}
