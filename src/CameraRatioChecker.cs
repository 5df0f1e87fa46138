using UnityEngine;

public class CameraRatioChecker : MonoBehaviour {


	void Start () {
		adjustCameraToRatio();
	}

	void adjustCameraToRatio() {
		// Get user resolution by the camera's aspect.
		float minAspect = 1.7f;
		// Aspects of at least 1.7 (wide, about 16:9) use the smaller size; narrower screens zoom
		// out to keep the same width in view.
		if (Camera.main.aspect >= minAspect) {
			Camera.main.orthographicSize = 5f;
		}
		else {
			Camera.main.orthographicSize = 6.65f;
		}
	}
}
