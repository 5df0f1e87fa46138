/*
 * Pulls a 2D rigidbody toward the object named "FlushTarget" with an inverse-square force while
 * isOn, and turns the pull off when it enters that object's trigger.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    [SerializeField] private Rigidbody2D _rb2D;
    public GameObject attractedTo;
    public float strengthOfAttraction;
    public Vector3 offset;
    public float magSqr;
    public bool isOn;
    void OnEnable()
    {
        attractedTo = GameObject.Find("FlushTarget");
    }

	// Forces are added once per physics step, so the pull doesn't depend on the frame rate.
	void FixedUpdate ()
    {
        if (isOn)
        {
            print("on");
            offset = attractedTo.transform.position - transform.position;
            // z is dropped so only the in-plane distance counts. Example: a target 2 units away
            // with strength 8 gives magSqr 4, so each AddForce is 8 / 4 = 2 along the direction.
            offset.z = 0;
            magSqr = offset.sqrMagnitude;
            // Skipping distances close to zero avoids dividing by almost nothing right at the
            // target.
            if (magSqr > 0.0001)
            {
                _rb2D.AddForce(strengthOfAttraction * offset.normalized / magSqr);
                _rb2D.AddForce(strengthOfAttraction * offset.normalized / magSqr);
            }
        }
        
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.Equals(attractedTo))
        {
            isOn = false;
        }
        print("hit flusher");
        
    }
}
