using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moving sample in a tube; on trigger contact it reports progress back to its SampleTube.
/// </summary>
public class SamplePackage : MonoBehaviour {

	// Triggerbox
    [SerializeField] private SampleTube _sampleTube;
    [SerializeField] private Image _image;
	[SerializeField] private bool _matchPopulationColor = true;


	void OnEnable() {
		// The same flag guards both subscribe and unsubscribe, so it shouldn't change while the
		// object is enabled.
		if (_matchPopulationColor) {
			// listen for new population color
			CLTPopulationToggle.OnNewPopulation += changeColor;
		}
	}

    void OnDisable() {
		if (_matchPopulationColor) {
			// stop listening for new population color
			CLTPopulationToggle.OnNewPopulation -= changeColor;
		}
	}

	void Start() {
	}

    // Hit lab area and hit tube end to move next package
    void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject == _sampleTube.tubeEnd) {
            _sampleTube.TouchEnd = true;
        }
        // Any trigger contact ends the movement, not only the tube end.
        _sampleTube.packageMovementComplete = true;
    }

	// match population color
	void changeColor(Color c) {
		_image.color = c;
	}
}
