using UnityEngine;

public class TestScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Public so a UI event can call it. It only prints a log line.
    /// </summary>
    public void testPlugin()
    {
        print("pressed button");
    }
}
