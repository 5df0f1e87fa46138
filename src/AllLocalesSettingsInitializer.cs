/*
 * Initializes LeanTween with capacity 5000 in Awake, before Start callbacks.
 */
using UnityEngine;

public class AllLocalesSettingsInitializer : MonoBehaviour {

	void Awake () {
		LeanTween.init(5000);
	}
}
