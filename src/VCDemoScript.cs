using UnityEngine;

public class VCDemoScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs a fixed line once at Start. No other behaviour.
        print("I said hi!!");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
