using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class AttributeMenuItem : MonoBehaviour
{
    Text _text;
    [SerializeField] TextMeshProUGUI _showingAttributeText;

    // Start is called before the first frame update
    void Start()
    {
        _text = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setAttributeText()
    {
        // This reads the child Text cached in Start, so it must not run before Start.
        _showingAttributeText.text = _text.text;
    }
}
