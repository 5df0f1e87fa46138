using UnityEngine;

/// <summary>
/// Holds no state; its Unity callbacks are empty.
/// </summary>
public class FTHViewManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
  
}
