using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raises "Clear" on the NDE event manager for a reset button.
/// </summary>
public class NDEClearer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClearAll()
    {
        NDEEventManager.TriggerEvent("Clear");
    }
}
