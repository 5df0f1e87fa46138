/*
 * At start, switches the screen to the first entry in the supported resolution list in full-screen
 * mode and logs the current resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResTester : MonoBehaviour {

    public Text resText;
    public Text currentResText;


    void Start()
    {

        Resolution[] resolutions = Screen.resolutions;

        foreach (Resolution res in resolutions)
        {
        }

        // Reads entry 0, so the resolution list must not be empty.
        Screen.SetResolution(resolutions[0].width, resolutions[0].height, true);


        Debug.Log("Current Resolution: " + Screen.currentResolution);



    }

    // Update is called once per frame
    void Update () {
	}
}
