/*
 * Loads one statistics simulation at a time from a prefab chosen by sim tag, points the main
 * camera at it, and registers the session for GameScribe logging. Awake fills the tag-keyed
 * dictionaries from inspector fields. Start switches WebGL builds to the "AllLocales2" scene once
 * per run. The first Update hands this object to the CSL engine and registers a close handler.
 * When cslRegReturn is called, it registers GameScribe either through the connected profile or
 * directly. On the connected path it also loads the profile's locale, and
 * handleGamescribeRegistered logs the launch once registration succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveNex;

public class MasterDirector : MonoBehaviour
{

	/* create prefab variables for each locale */
	public Camera mainCamera;
	[SerializeField] private CameraMovement _cameraMovement;
	public GameScribe gamescribe;
	[SerializeField] private NavigationToggleButton navigationToggleButton;
	[SerializeField] private GameObject _navBackground;
	[SerializeField] private GameObject _navCanvas;
	// prefab variables
	public GameObject localeCentralLimitTheoremPrefab;
	public GameObject localeSingleDiePrefab;
	public GameObject localeDicePrefab;
	public GameObject localeHistogramExplorerPrefab;
	public GameObject localeNDExplorerPrefab;
	public GameObject localeBDExplorerPrefab;
	public GameObject localeFDExplorerPrefab;
	public GameObject localeTDExplorerPrefab;
	public GameObject localeXSDExplorerPrefab;
	public GameObject localeRandomSamplingPrefab;
	public GameObject localeFreqTableHistogram;
	public GameObject localeOneSampleTTest;
	public GameObject localeConfidenceIntervals;
	public GameObject localeLineOfBestFit;
	public GameObject localeRegressionLineLive;
	public GameObject localeCorrelationCoefficient;
	// Android prefabs
	public GameObject localeCentralLimitTheoremPrefabAndroid;
	public GameObject localeSingleDiePrefabAndroid;
	public GameObject localeDicePrefabAndroid;
	public GameObject localeHistogramExplorerPrefabAndroid;
	public GameObject localeNDExplorerPrefabAndroid;
	public GameObject localeBDExplorerPrefabAndroid;
	public GameObject localeFDExplorerPrefabAndroid;
	public GameObject localeTDExplorerPrefabAndroid;
	public GameObject localeXSDExplorerPrefabAndroid;
	public GameObject localeRandomSamplingPrefabAndroid;
	public GameObject localeFreqTableHistogramAndroid;
	public GameObject localeOneSampleTTestAndroid;
	public GameObject localeConfidenceIntervalsAndroid;
	public GameObject localeLineOfBestFitAndroid;
	public GameObject localeRegressionLineLiveAndroid;
	public GameObject localeCorrelationCoefficientAndroid;

	/// <summary>
	/// currentLocale is the instance made by the last load; the next load moves it here and
	/// destroys it before instantiating the replacement.
	/// </summary>
	public GameObject previousLocale;
	public GameObject currentLocale;

	/// <summary>
	/// Filled in Awake, keyed by sim tag; Add throws on a repeated tag, and loading a tag that is
	/// not a key throws KeyNotFoundException inside the coroutine.
	/// </summary>
	public Dictionary<string, GameObject> simTagLocales = new Dictionary<string, GameObject>();
	public Dictionary<string, SimDirector> simTagDirectors = new Dictionary<string, SimDirector>();
	/// <summary>
	/// Stays "none" until the first locale finishes instantiating.
	/// </summary>
	public string currentSimTag = "none";

	/// <summary>
	/// Static, so it is shared by every instance and kept across scene loads; the WebGL scene
	/// switch therefore happens at most once per run, even if the loaded scene holds another
	/// MasterDirector.
	/// </summary>
	public static bool hasCheckedEnvironment = false;
	/// <summary>
	/// Null until setUserID assigns it; after that it never changes.
	/// </summary>
	private string _userID;
	public string userID
	{
		get
		{
			return _userID;
		}
	}

	private bool _firstUpdate = true;

	public SimDirector directorRandomSampling;
	public SimDirector directorHistogram;
	public SimDirector directorCentralLimitTheorem;
	public SimDirector directorSingleDie;
	public SimDirector directorDice;
	public SimDirector directorHistogramExplorer;
	public SimDirector directorFreqTableHistogram;
	public SimDirector directorNDExplorer;
	public SimDirector directorBDExplorer;
	public SimDirector directorFDExplorer;
	public SimDirector directorXSDExplorer;
	public SimDirector directorTDExplorer;
	public SimDirector directorOneSampleTTest;
	public SimDirector directorConfidenceIntervals;
	public SimDirector directorLineOfBestFit;
	public SimDirector directorRegressionLineLive;
	public SimDirector directorCorrelationCoefficient;

	public MasterTooltipManager _masterTooltipManager;

	[SerializeField] private NativeInterfaceReceiver _nativeInterfaceReceiver;

	// csl and gs configuration information
	public CSLEngine cslEngine;
	public bool isStandalone;
	public string gamescribeKey;
	public string gamescribeURL;
	public string gamescribeMode;
	
	public bool openedFromOtherApp;


	/// <summary>
	/// Awake runs before any Start or Update, so both dictionaries are ready before a locale can be
	/// requested.
	/// </summary>
	void Awake ()
	{
		fillSimTagLocalesDictionary();
		fillSimTagDirectorsDictionary();
	}

	void Start()
	{
		if (!hasCheckedEnvironment)
		{
			hasCheckedEnvironment = true;
			checkEnvironment();
		}
	}

	void Update()
	{
		// Deferred to the first frame so every object's Start has already run before
		// cslEngine.init receives this director.
		if (_firstUpdate)
		{
			_firstUpdate = false;
			cslEngine.init(this);

			RALNONO.Gopher.Nest.Get.registerAction("closeRequest", externalCloseRequest, true, -1);

			RALNONO.Gopher.Nest.Get.gopherGo("DREAM", "gameStart");
		}

	}

	public void checkEnvironment()
	{
		// Only WebGL has a case; every other platform stays in the current scene.
		switch (Application.platform)
		{
		case RuntimePlatform.WebGLPlayer:
			UnityEngine.SceneManagement.SceneManager.LoadScene( "AllLocales2" );
			break;
		}
	}

	public void noJSfound()
	{
		_navCanvas.SetActive(true);
		_navBackground.SetActive(true);
	}


	/// <summary>
	/// Connected path takes GameScribe mode and URL from the profile, while the direct path uses
	/// the inspector key, mode and URL and passes _userID. That is why setUserID runs before
	/// registerDirect.
	/// </summary>
	public void cslRegReturn()
	{

		Debug.Log("env: " + cslEngine.Env);
		if( cslEngine.jsConnected )
		{
			GameScribe.Sheet.register( gamescribeKey, cslEngine.profile.gsMode, cslEngine.profile.gsURL, handleGamescribeRegistered );
			// set _userID
			setUserID();
			loadLocalePrefab(cslEngine.profile.simTag);
		}
		else
		{
			setUserID();
			GameScribe.Sheet.registerDirect(gamescribeKey, gamescribeMode, gamescribeURL, handleGamescribeRegistered, _userID);
		}

	}

	public void loadLocalePrefab(string simTag)
	{
		StartCoroutine(loadLocalePrefabCoroutine(simTag));
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the 0.1 s wait lets the old locale disappear
	/// before the new one is created at the origin.
	/// </summary>
	IEnumerator loadLocalePrefabCoroutine(string simTag)
	{

		previousLocale = currentLocale;
		Destroy(previousLocale);

		yield return new WaitForSeconds(0.1f);

		GameObject locale = Instantiate(simTagLocales[simTag], new Vector3(0,0), Quaternion.identity);
		currentSimTag = simTag;

		GameScribe.Sheet.jotDown(GScode.LOAD_LOCALE, "general", currentSimTag);

		// The prefab root must carry a SimDirector with simCamera assigned, or the camera copy
		// below throws.
		SimDirector localeSimDirector = locale.GetComponent<SimDirector>();

		// Copies projection, rotation and position from the locale's own camera and hands that
		// position to CameraMovement. The locale camera is then deactivated, so only the main
		// camera renders; it must be read before it is disabled.
		mainCamera.orthographic = localeSimDirector.simCamera.orthographic;
		mainCamera.transform.rotation = localeSimDirector.simCamera.transform.rotation;
		mainCamera.transform.position = localeSimDirector.simCamera.transform.position;

		direct(localeSimDirector);

		localeSimDirector.simCamera.gameObject.SetActive(false);

		currentLocale = locale;

		// Runs after instantiation so a TooltipCanvas inside the new locale can be found by tag.
		_masterTooltipManager.checkTooltips();

	}

	public void direct( SimDirector simDirector )
	{
		_cameraMovement.direct(simDirector.simCamera.transform.position);
	}

	/// <summary>
	/// Pulls the point 10 units back along z, e.g. a locale at (3, 2, 0) gives (3, 2, -10).
	/// </summary>
	private Vector3 compensatedLocalePos(GameObject locale)
	{
		var localePos = locale.transform.position;
		return new Vector3( 
			localePos.x,
			localePos.y,
			localePos.z - 10
		);
	}


    /// <summary>
    /// Keys must match the simTag strings that arrive through the CSL profile.
    /// </summary>
    public void fillSimTagLocalesDictionary()
    {
		simTagLocales.Add("stat_centralLimitTheorem", localeCentralLimitTheoremPrefab);
		simTagLocales.Add("stat_singleDie", localeSingleDiePrefab);
		simTagLocales.Add("stat_dice", localeDicePrefab);
		simTagLocales.Add("stat_histogramExplorer", localeHistogramExplorerPrefab);
		simTagLocales.Add("stat_distExpNormal", localeNDExplorerPrefab);
		simTagLocales.Add("stat_distExpBinomial", localeBDExplorerPrefab);
		simTagLocales.Add("stat_distExpF", localeFDExplorerPrefab);
		simTagLocales.Add("stat_distExpT", localeTDExplorerPrefab);
		simTagLocales.Add("stat_distExpXS", localeXSDExplorerPrefab);
		simTagLocales.Add("stat_randomSampling", localeRandomSamplingPrefab);
		simTagLocales.Add("stat_histograms", localeFreqTableHistogram);
		simTagLocales.Add("stat_oneSampleTTest", localeOneSampleTTest);
		simTagLocales.Add("stat_confidenceIntervals", localeConfidenceIntervals);
		simTagLocales.Add("stat_lineOfBestFit", localeLineOfBestFit);
		simTagLocales.Add("stat_regressionLineLive", localeRegressionLineLive);
		simTagLocales.Add("stat_correlationCoefficient", localeCorrelationCoefficient);
    }


	public void fillSimTagDirectorsDictionary()
	{
		simTagDirectors.Add("stat_centralLimitTheorem", directorCentralLimitTheorem);
		simTagDirectors.Add("stat_singleDie", directorSingleDie);
		simTagDirectors.Add("stat_dice", directorDice);
		simTagDirectors.Add("stat_histogramExplorer", directorHistogram);
		simTagDirectors.Add("stat_distExpNormal", directorNDExplorer);
		simTagDirectors.Add("stat_distExpBinomial", directorBDExplorer);
		simTagDirectors.Add("stat_distExpF", directorFDExplorer);
		simTagDirectors.Add("stat_distExpT", directorTDExplorer);
		simTagDirectors.Add("stat_distExpXS", directorXSDExplorer);
		simTagDirectors.Add("stat_randomSampling", directorRandomSampling);
		simTagDirectors.Add("stat_histograms", directorFreqTableHistogram);
		simTagDirectors.Add("stat_oneSampleTTest", directorOneSampleTTest);
		simTagDirectors.Add("stat_confidenceIntervals", directorConfidenceIntervals);
		simTagDirectors.Add("stat_lineOfBestFit", directorLineOfBestFit);
		simTagDirectors.Add("stat_regressionLineLive", directorRegressionLineLive);
		simTagDirectors.Add("stat_correlationCoefficient", directorCorrelationCoefficient);
	}
	

	/// <summary>
	/// Priority: profile userID, then the native receiver's UserID when opened from another app,
	/// else a fresh random GUID. Only the first call assigns, so repeated calls keep the same ID.
	/// </summary>
	public void setUserID()
	{
		if(_userID == null)
		{
			if( cslEngine.hasProfile )
			{
				_userID = cslEngine.profile.userID;
			}
			else if( openedFromOtherApp )
			{
				_userID = _nativeInterfaceReceiver.UserID;
			}
			else
			{
				_userID = System.Guid.NewGuid().ToString();
			}
		}
	}


	/// <summary>
	/// When connected, u is "lti_" plus the profile userID. Otherwise it is _userID, the ID the
	/// direct registration was made with.
	/// </summary>
	private void handleGamescribeRegistered( bool success )
	{

		// On failure nothing is launched or logged. When not connected, the context stays
		// "standAlone" and the role "na"; e.g. a connected profile userID "42" launches as
		// "lti_42".
		if(success)
		{
			string u = "lti_";
			string c = "standAlone";
			string r = "na";
			if( cslEngine.jsConnected )
			{
				u += cslEngine.profile.userID;
				c = cslEngine.profile.contextID;
				r = cslEngine.profile.role;
			}
			else {
				u = _userID;
			}
			GameScribe.Sheet.launch(u);
			GameScribe.Sheet.jotDown( GScode.START_GAME, "general", "statSims", "v1p0" );
			GameScribe.Sheet.jotDown( GScode.GAMESCRIBE_CREATED, "general", gamescribeMode );
			// Logs the user, role and context, in that order.
			GameScribe.Sheet.jotDown( GScode.SETTINGS, "general", u, r, c );
		}

	}


   /// <summary>
   /// Answers an external close request by sending "closed" on the "DREAM" channel.
   /// </summary>
   private void externalCloseRequest( RALNONO.Gopher.Gopher gopher )
    {
        RALNONO.Gopher.Nest.Get.gopherGo("DREAM", "closed" );
    }
}
