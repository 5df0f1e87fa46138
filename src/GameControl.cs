using UnityEngine;

/// <summary>
/// This is an empty component with no behaviour yet.
/// </summary>
public class GameControl : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
