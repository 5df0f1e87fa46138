/*
 * Sends each statling to a single grab position. After the inherited grab finishes it resets the
 * scale's weight timer. It also keeps a running total of the masses it is told to add.
 */
using UnityEngine;
using System.Collections;

public class ContinuousDataStatlingGrabber : StatlingGrabber {

	[SerializeField]
	Scale _scale;

	[SerializeField]
	GameObject continousGrabPos1;

	float _totalMass = 0;

	[SerializeField]
	TMPro.TextMeshProUGUI _scaleText;

	public override void sortStatling() {
		StartCoroutine(grabStatlingCoroutine(continousGrabPos1));
	}

	public override IEnumerator grabStatlingCoroutine(GameObject gPos) {
		// Yielding on the base coroutine makes the weight-timer reset wait until the grab has
		// fully finished.
		yield return StartCoroutine(base.grabStatlingCoroutine(gPos));
		_scale.resetWeightTimer();
	}

	public void addStatlingMass() {
		// The total only grows; nothing in this class resets it.
		_totalMass += _statling.rb2D.mass;
		print ("totalMass: " + _totalMass);
	}
}
