using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CCInputField : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
