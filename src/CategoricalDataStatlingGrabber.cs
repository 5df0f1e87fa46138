/*
 * Chooses the grab target for the current statling by its colour and starts the inherited grab
 * coroutine toward it.
 */
using UnityEngine;

public class CategoricalDataStatlingGrabber : StatlingGrabber {
	[SerializeField]
	GameObject grabPosBlue;
	
	[SerializeField]
	GameObject grabPosPurple;
	
	[SerializeField]
	GameObject grabPosRed;
	
	[SerializeField]
	GameObject grabPosYellow;
	
	public override void sortStatling() {
		GameObject gPos;
		if (_statling.colorName == Statling.ColorName.BLUE) {
			gPos = grabPosBlue;
		}
		else if (_statling.colorName == Statling.ColorName.PURPLE) {
			gPos = grabPosPurple;
		}
		else if (_statling.colorName == Statling.ColorName.RED) {
			gPos = grabPosRed;
		}
		else if (_statling.colorName == Statling.ColorName.YELLOW) {
			gPos = grabPosYellow;
		}
		else {
			print ("not a color");
			gPos = grabPosYellow;
		}

		StartCoroutine(grabStatlingCoroutine(gPos));
	}
}
