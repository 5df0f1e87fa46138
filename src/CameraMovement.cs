/*
 * Moves the attached camera to a target in one of three ways: an instant jump, a two-second eased
 * glide, or a glide that zooms out and back in during the trip.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
	private Camera _camera;

	// Use this for initialization
	void Start () {
		_camera = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void direct(Vector3 position) {
		this.transform.position = position;
	}

	public void flight(Vector3 position) {
		LeanTween.move(this.gameObject,position, 2.0f).setEase(LeanTweenType.easeInOutExpo);
	}

	/// <summary>
	/// Over 1 s the orthographic size tweens to double (5 to 10), and the single ping-pong brings
	/// it back over the next 1 s. This matches the 2 s move, which stops 10 units behind the target
	/// on z.
	/// </summary>
	public void ballistic(Vector3 position) {
		float time = 2.0f;
		LeanTween.value(this.gameObject, _camera.orthographicSize, _camera.orthographicSize*2, (time/2.0f)).setOnUpdate((float val) =>
			{
				_camera.orthographicSize = val;
			}   
		).setLoopPingPong(1).setEase(LeanTweenType.easeInOutExpo);

		LeanTween.move(this.gameObject,new Vector3(position.x, position.y, position.z-10.0f), time).setEase(LeanTweenType.easeInOutExpo);
	}
}
