/*
 * Moves the main camera between two marker objects over 1 s with an ease-out tween, keeping z at
 * -10. toggleCameraPos chooses and flips the target using only _isAtCameraPos1. The two button
 * methods also enable or disable the button, but leave that flag alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class OSTTCameraMovementTest : MonoBehaviour {

    [SerializeField]
    private Button _moveCameraButton;
    public GameObject CameraPos1;
    public GameObject CameraPos2;
    [SerializeField]
    private bool _isAtCameraPos1 = true;

    private void start()
    {

    }

    void Update () {
		
	}

    public void moveCameraToPos1AndDisableButton()
    {
        moveCameraTo(CameraPos1);
        _moveCameraButton.interactable = false;
    }

    public void moveCameraToPos2AndEnableButton()
    {
        moveCameraTo(CameraPos2);
        _moveCameraButton.interactable = true;
    }

    public void moveCameraTo(GameObject camPos)
    {
        Vector3 newCamPos = new Vector3(camPos.transform.position.x, camPos.transform.position.y, -10);
        LeanTween.move(Camera.main.gameObject, newCamPos, 1f).setEase(LeanTweenType.easeOutExpo);
    }

    public void toggleCameraPos()
    {
        if (_isAtCameraPos1)
        {
            moveCameraTo(CameraPos2);
            _isAtCameraPos1 = false;
        }
        else
        {
            moveCameraTo(CameraPos1);
            _isAtCameraPos1 = true;
        }
    }


}
