using UnityEngine;

/// <summary>
/// Sends the "Clear" event, which resets the sliders that listen for it.
/// </summary>
public class TDEClearer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ClearAll()
    {
        TDEEventManager.TriggerEvent ( "Clear" );
    }
}
