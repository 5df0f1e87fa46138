#pragma warning disable 649
using TMPro;
using UnityEngine;

public class TestStatling : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI ageText;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setAgeAndSize(int age, float scale)
    {
        ageText.text = age.ToString();
        // This multiplies the current scale, so repeated calls compound. Two calls with 2 give
        // four times the original size.
        transform.localScale *= scale;
    }
}
#pragma warning restore 649
