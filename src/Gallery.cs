/*
 * Slides the gallery panel between where it starts and a point one sixth of the screen height
 * above, scaled by the canvas scale. Each toggle tweens for one second, and the gallery button is
 * disabled until the tween ends.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gallery : MonoBehaviour {

    public enum GalleryPosition
    {
        DOWN,
        UP
    }
    public GalleryPosition galleryPosition;

    private Vector3 _raisedPos;
    private Vector3 _loweredPos;
    private float _canvasScale = SimCanvasAttributes.canvasScale;
    private float _raiseAmount;

    public Button galleryButton;


    // Use this for initialization
    void Start ()
    {

        // For example, a 1080-pixel-high screen with canvas scale 1 gives a raise of 180 units.
        _raiseAmount = Screen.height / 6f * _canvasScale;
        _loweredPos = transform.position;
        // The two-argument Vector3 constructor sets z to 0.
        _raisedPos = new Vector3(transform.position.x, transform.position.y + _raiseAmount);

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void togglePosition()
    {
        StartCoroutine(togglePositionCoroutine());
    }

    IEnumerator togglePositionCoroutine()
    {
        if (galleryPosition == GalleryPosition.DOWN)
        {
            LeanTween.move(gameObject, _raisedPos, 1f).setEase(LeanTweenType.easeOutExpo);
            // The state flips as soon as the tween starts, not when it finishes.
            galleryPosition = GalleryPosition.UP;
        }
        else
        {
            LeanTween.move(gameObject, _loweredPos, 1f).setEase(LeanTweenType.easeOutExpo);
            galleryPosition = GalleryPosition.DOWN;
        }

        // Disabling the button blocks a second press while the object is still tweening.
        galleryButton.enabled = false;
        while (LeanTween.isTweening(gameObject))
            yield return null;

        galleryButton.enabled = true;
    }
}
