/*
 * Opens a sim locale when another app launches this one. The launch arrives either as an Android
 * deep link, read on Start and on resume, or as an OpenLocale call with a "locale-userID" string.
 * Both paths load the locale prefab, hide the nav buttons and mark the app as opened externally.
 */
using UnityEngine;
using UnityEngine.UI;

//Switches to and from Evolve
public class NativeInterfaceReceiver : MonoBehaviour {

    //Set with MasterDirector locale name.
    [SerializeField]
    private MasterDirector _masterDirector;
    [SerializeField]
	private CloseNavigatonButton _closeNavButton;
	[SerializeField]
	private OpenNavigationButton _openNavigationButton;
    [SerializeField]
    private bool _openedFromOtherApp = false;

    [SerializeField]
    private TMPro.TextMeshProUGUI _debugText;
    [SerializeField]
    private TMPro.TextMeshProUGUI _debugSimName;
    [SerializeField]
    private TMPro.TextMeshProUGUI _userID;

    private string _localeName;
    private string _uID;
    public string UserID { get { return _uID; } }

    void Start(){
        getAndroidDeepLink();
    }

	public void OpenLocale (string localeNameAndUserID) {
        _masterDirector.openedFromOtherApp = true;
        // Splits on the first "-" character, e.g. "algebra-42" gives locale "algebra" and user
        // "42". Any further segments are ignored. Names of one character or fewer are not loaded.
        string[] localeNameUID = localeNameAndUserID.Split("-"[0]);
        if (localeNameUID.Length > 0)
        {
            _localeName = localeNameUID[0];
        }
        if (localeNameUID.Length > 1)
        {
            _uID = localeNameUID[1];
        }
        if (_localeName.Length > 1){
            _masterDirector.loadLocalePrefab(_localeName);
        }
        
		_closeNavButton.hideNavButtons ();
        _openedFromOtherApp = true;
	}

    void getAndroidDeepLink()
    {
        string receivedUrl = AndroidDeepLink.GetURL();
        _debugText.text = receivedUrl;
        // Compares against the text "null", not a null reference.
        if (receivedUrl != "null")
        {
            _localeName = AndroidDeepLink.GetValueInString("simName");
            _uID = AndroidDeepLink.GetValueInString("userID");
            _masterDirector.loadLocalePrefab(_localeName);
            _closeNavButton.hideNavButtons();
            _openedFromOtherApp = true;
            _masterDirector.openedFromOtherApp = true;
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        // Once the app has been opened externally, any pause or resume quits before the deep link
        // is read again.
        if (_openedFromOtherApp)
        {
            Application.Quit();
        }

        if (!isPaused)
        {
            getAndroidDeepLink();
        }
    }
}
