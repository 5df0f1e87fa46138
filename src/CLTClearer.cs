using UnityEngine;
using UnityEngine.UI;

public class CLTClearer : MonoBehaviour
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
    /// Fires both reset events. This class answers "ClearPopulation" by collapsing the mean line
    /// and resetting the text.
    /// </summary>
    public void ClearAll()
    {
        CLTEventManager.TriggerEvent("Clear");
        CLTEventManager.TriggerEvent("ClearPopulation");

    }
}
