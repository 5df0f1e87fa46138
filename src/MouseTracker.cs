using UnityEngine;

public class MouseTracker : MonoBehaviour {
    private Vector3 pos;
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        // z is cleared after the conversion, so the follower stays on the 2D plane instead of
        // taking the camera's depth.
        pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0f;
        transform.position = pos;
    }
}
