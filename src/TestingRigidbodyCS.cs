using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject ball1;
    void Start()
    {
        ball1 = GameObject.Find("Sphere1");

        LeanTween.rotateAround(ball1, Vector3.forward, -90, 1f);
        // The move starts once the one-second rotation ends, and -1 repeats it forever.
        LeanTween.move(ball1, new Vector3(2, 0, 7), 1).setDelay(1).setRepeat(-1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
