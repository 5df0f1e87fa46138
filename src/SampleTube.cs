using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One segment of a package path; each tube sets its package moving in one direction.
/// </summary>
public class SampleTube : MonoBehaviour {

	// direction of travel of a package in the tube
	public enum PackageTravelDirection
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    };

    public PackageTravelDirection direction;
    public GameObject previousTube;
    public SampleTube nextTube;
    public GameObject tubeEnd;

    [SerializeField] GameObject _samplePackage;
    [SerializeField]Rigidbody2D _samplePackageRb2D;
    public bool isFirstTube;
    public bool isLastTube;

    private bool _touchedEnd = false;
    [SerializeField] private float _speedMultiplier;
    private Vector3 _samplePackageStartPos;
    public bool packageMovementComplete = false;

    // Start is called before the first frame update
    void Start() {
        // This overwrites whatever the inspector sets for _speedMultiplier.
        _speedMultiplier = 8;
        // The start position is captured once so every movePackage call restarts from the same
        // spot.
        _samplePackageStartPos = _samplePackage.transform.position;
        _samplePackageRb2D = _samplePackage.GetComponent<Rigidbody2D>();
    }

    public bool TouchEnd {
        get { return _touchedEnd; }
        set { _touchedEnd = value; }
    }

    // This coroutine is told to wait until the package has completed its movement
    // We're doing this because some tubes are longer than others
    public IEnumerator movePackage() {
        // Both flags are cleared before the move so values left over from the previous run can't
        // end the wait early.
        packageMovementComplete = false;
        _touchedEnd = false; // Next move

        _samplePackage.transform.position = _samplePackageStartPos;

        switch (direction) {
        case PackageTravelDirection.UP:
            _samplePackageRb2D.velocity = Vector2.up * _speedMultiplier;
            break;
        case PackageTravelDirection.DOWN:
            _samplePackageRb2D.velocity = Vector2.down * _speedMultiplier;
            break;
        case PackageTravelDirection.LEFT:
            _samplePackageRb2D.velocity = Vector2.left * _speedMultiplier;
            break;
        case PackageTravelDirection.RIGHT:
            _samplePackageRb2D.velocity = Vector2.right * _speedMultiplier;
            break;
        }

        // The wait ends only when SamplePackage sets TouchEnd on reaching tubeEnd, which lets
        // longer tubes take longer.
        while (!_touchedEnd) {  // wait until package reaches the tube end
            yield return null;
        }

        if (!isLastTube) {

        }
    }

    private void changePackageColor() {

    }
}
