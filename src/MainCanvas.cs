using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to the navigation panel for other scripts.
/// </summary>
public class MainCanvas : MonoBehaviour
{
    public RectTransform navPanel;    

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }    
}
