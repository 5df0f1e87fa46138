using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no behaviour; only its presence on a button matters.
/// </summary>
public class NavigationButton : MonoBehaviour {
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
