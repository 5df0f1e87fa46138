/*
 * Loops an Image through its sprite frames at ten frames per second, choosing the frame from
 * elapsed game time and wrapping with a modulo.
 */
using UnityEngine;
using UnityEngine.UI;

public class GIFPlayer : MonoBehaviour {


  [SerializeField] private Image _image;
  [SerializeField] private Sprite [] frames;
  private int framesPerSecond = 10;

	// Update is called once per frame
	void Update () {
    int index = (int)(Time.time * framesPerSecond) % frames.Length;
    _image.sprite = frames[index];
	}
}
