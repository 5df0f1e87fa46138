using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIExampleCS : MonoBehaviour {

	public RectTransform button;

	void Start () {

		Debug.Log ("For better examples unzip the 4.6_Examples folder!");

		// Every tween below animates this button, so nothing is scheduled without it.
		if(button == null) {
			Debug.LogError ("Button not assigned! Create a new button via Hierarchy->Create->UI->Button. Then assign it to the button variable");
			return;
		}




		// UI position moving of two axis together using a Vector2 ( no Z axis needed )
		LeanTween.value( button.gameObject, button.anchoredPosition, new Vector2(200f,100f), 1f ).setOnUpdate( 
			(Vector2 val)=>{
				// The Vector2 overload only produces values; this callback must write each one to
				// the anchored position.
				button.anchoredPosition = val ;
			} 
		);
		
		
		// UI float values, tween volume for example
		LeanTween.value(gameObject, 1f, 0.5f, 1f).setOnUpdate(
			(float volume)=>{
				Debug.Log("volume:" +volume);
			}
			);
		
		// Transform
		LeanTween.value( gameObject, gameObject.transform.position, gameObject.transform.position+new Vector3(0f,1f,0f), 1f ).setOnUpdate( 
			(Vector3 val)=>{
				gameObject.transform.position = val;
			} 
		);
		
		// Colors
		LeanTween.value( gameObject, Color.red, Color.green, 1f ).setOnUpdate( 
			(Color val)=>{
				// The button must carry an Image, or this colour update throws on every frame of
				// the tween.
				Image img = (Image)button.gameObject.GetComponent( typeof(Image) );
				img.color = val;
			} 
		);
		
		
		
		
		
		// all of the same function works on the UI without any real modifications
		// note: MOVE also works, basically all of the functions are compatible
		
		LeanTween.move( button, new Vector3(200f,-100f,0f), 1f).setDelay( 1f );
		
		// Delays of 1, 2, 3 and 4 seconds make these one-second tweens play one after another.
		LeanTween.rotateAround( button, Vector3.forward, 90f, 1f ).setDelay( 2f );
		
		LeanTween.scale( button, button.localScale*2f, 1f ).setDelay( 3f );
		
		
		// an interesting ease type that will overshoot the original place
		LeanTween.rotateAround (button, Vector3.forward, -90f, 1f).setDelay (4f).setEase (LeanTweenType.easeInOutElastic);
		
		
		
	}
}
