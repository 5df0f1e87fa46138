using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows a weight from how far the scale surface has moved since calibration, times _constant.
/// </summary>
public class Scale : MonoBehaviour {

    [SerializeField] private GameObject _scaleSurface;
    [SerializeField] private GameObject _scaleBase;
    [SerializeField] private TextMeshProUGUI scaleText;
    private bool _isCalibrated;
    private float _scaleSurfaceOffset;
    private float _weight;
    private Vector3 _origScalePos;
    private bool _isDoneWeighing;

    [SerializeField] private float _constant = 1;

    public float weightTimer = 3;

    // Start is called before the first frame update
    void Start() {
        // Calibration waits one second so the rest position is read after the surface has settled.
        StartCoroutine(delayedCalibrate());
    }

    // Update is called once per frame
    void Update() {
        if (_isCalibrated && !_isDoneWeighing) {
            getWeight();
        }
        // The timer runs every frame; once it reaches zero the reading freezes until
        // resetWeightTimer restores 3 seconds.
        runWeightTimer();
    }

    private IEnumerator delayedCalibrate() {
        yield return new WaitForSeconds(1f);
        _origScalePos = _scaleSurface.transform.position;
        _isCalibrated = true;
    }

    
    // Moving scale is kind of a red herring - what we really want to display is force!
    public void getWeight() {
        _scaleSurfaceOffset = Vector3.Distance(_origScalePos, _scaleSurface.transform.position);
        // Displacement 0.4 with _constant 5 reads "2".
        _weight = _scaleSurfaceOffset * _constant;
        scaleText.text = (Mathf.Round(_weight * 100f)/100f).ToString();
    }

    private void runWeightTimer() {
        weightTimer -= Time.deltaTime;
        if (weightTimer <= 0) {
            _isDoneWeighing = true;
        } else {
            _isDoneWeighing = false;
        }
    }

    public void resetWeightTimer() {
        weightTimer = 3;
    }
}
