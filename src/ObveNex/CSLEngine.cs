/*
 * Connects the simulation to a host environment, which can be a JavaScript page, a PHP fallback or
 * standalone, and holds the user profile that comes from it. init runs once: it sets up the
 * messaging nest, creates a unique key, and starts registration. Registration sends a "join"
 * message and waits a fixed time for the JavaScript reply; if none arrives it falls back to a
 * default profile. Either path reports back to the master director. Datasets are fetched by
 * posting a form and parsing the reply as CSV.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RALNONO;
using RALNONO.Gopher;

namespace ObveNex {

	/// <summary>
	/// Called with the loaded Dataset once it is ready.
	/// </summary>
	public delegate void DsReadyDelegate(Dataset data);

	public class CSLEngine : MonoBehaviour {

		/// <summary>
		/// Env starts as NONE and is set exactly once during registration.
		/// </summary>
		public enum Environment { ALONE, JS, PHP, NONE}

		const string DEST_ENGINE = "cslEngine";
		const string MY_NAME = "obveNex";
		const string DATASET_API = "http://localhost/AdHoc/externalDS/datasets.php";
		
		MasterDirector _master;
		bool _initialized = false;
		RALNONO.Gopher.Nest _nest;
		Environment _environment = Environment.NONE;

		string _dsAPI = DATASET_API;
		float _jsWait = 5.0f;

		bool _envSet = false;
		string _uKey = null;

		public string defaultUserID;
		public string defaultContextID;
		public string defaultAppID;
		public string defaultSimTag;
		public string defaultRole;

		public Profile profile;

		private bool _hasProfile = false;


		/********************************************************************************************
		 * getters and setters
		 ********************************************************************************************/
		public bool initialized {
			get {return _initialized; }
		}

		public bool jsConnected {
			get {return Env == Environment.JS; }
		}

		public bool hasProfile {
			get { return _hasProfile; }
		}
		/// <summary>
		/// The setter only works the first time; any later attempt leaves the value unchanged and
		/// only logs both values.
		/// </summary>
		public Environment Env {
			get {
				return _environment;
			}
			set {
				if (!_envSet) {
					_environment = value;
					_envSet = true;
				} else
					Debug.Log ("Cannot set environment to: " + value + ", environment already set to : " + _environment);
			}
		}

		/********************************************************************************************
		 * setup
		 * 
		 * add self to nest, register self with sim director
		 * 
		 ********************************************************************************************/
		public void init(MasterDirector md) {
			// Repeated calls do nothing, so the key is generated and registration started only
			// once.
			if (!_initialized) {
				_initialized = true;
				_master = md;

				_nest = RALNONO.Gopher.Nest.Get;
				_nest.init(MY_NAME);

				// unique id is only for when there is a JS engine
				// there is no point otherwise
				_uKey = System.Guid.NewGuid().ToString();
				StartCoroutine(registerEngine());
			}
		}


		/********************************************************************************************
		 * calling parent environment
		 ********************************************************************************************/
		public void callJS(string action) {
			// Messages are dropped unless registration ended in the JS environment.
			if (Env == Environment.JS)
				_nest.gopherGo(DEST_ENGINE, action);
		}

		// BEWARE! Passes a reference on all platforms.
		// Any changes made after sending object will be visible to callee
		// This is advantageous if send/return used as a hand off.
		public void callJS(string action, object opt_data, GopherDelegate opt_callbackFxn=null) {
			if (Env == Environment.JS)
				_nest.gopherGo(DEST_ENGINE, action, opt_data, opt_callbackFxn);
		}

		/********************************************************************************************
		 * helpers
		 ********************************************************************************************/

		public int getTimer() {
			// Returns milliseconds since startup, cut to an int: 12.3456 s gives 12345.
			return (int)(Time.realtimeSinceStartup*1000);
		}
		
		/// <summary>
		/// Needs profile to be set, which happens only once registration has completed; the
		/// callback reaches the dataset loader only on success.
		/// </summary>
		public void fetchDataset(string datasetID, DsReadyDelegate callbackFxn) {
			WWWForm form = new WWWForm();
			form.AddField("userID", profile.csl_userID);
			form.AddField("datasetRequest", datasetID);
			WWW www = new WWW(_dsAPI, form);
			StartCoroutine(WaitForWWW(www, callbackFxn));
		}
		
		IEnumerator WaitForWWW(WWW www, DsReadyDelegate fxn) {
			yield return www;
			if (www.error == null) {
				CSV csv = new CSV(www.text);
				Dataset ds = new Dataset();
				ds.loadFromCSV(csv,fxn);
			} else {
				// On a request error only a log line is written and the callback is never called.
				Debug.Log ("didn't work: "+www.error);
			}
		}

		/********************************************************************************************
		 * private
		 ********************************************************************************************/
		// register with possible parent engines
		private IEnumerator registerEngine() {
			// gleaner standalone has no JS. skip
			if (Application.isEditor || _master.isStandalone) {
				// In the editor or a standalone build no join is sent, and the ALONE environment
				// with default profile values is set at once.
				registerPHP (Environment.ALONE);
				yield break;
			}

			
			_nest.gopherGo (DEST_ENGINE, "join", _uKey, registerJS);

			
			// If registerJS answered during this wait, _envSet is already true and the PHP
			// fallback is skipped.
			yield return new WaitForSeconds(_jsWait);
			if (!_envSet) {
				registerPHP(Environment.PHP);
			}
		}

		private void registerPHP (Environment newEnv) {
			if (!_envSet) {
				// Setting Env here also sets _envSet, so a JS reply that arrives after the timeout
				// is ignored by registerJS.
				Env = newEnv;
				profile = new Profile ();
				profile.userID = "defaultUser";
				profile.contextID = "defaultContextID";
				profile.appID = "default";
				profile.simTag = "none";
				profile.cslUserID = "defaultCSLuser";
				// noJSfound is called before cslRegReturn, and only on this path.
				_master.noJSfound ();
				_master.cslRegReturn ();
			}
		}

		private void registerJS(Gopher gopher) {
			if (!_envSet) {
				Env = Environment.JS;
				// The profile comes from the gopher's payload, and hasProfile is set only on this
				// path, not for the default profile.
				profile = gopher.dataAs<Profile>();
				_hasProfile = true;
				_master.cslRegReturn();
			}
		}
	}
}
