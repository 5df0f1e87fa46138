/*
 * Writes a fixed sentence into a TextMeshPro text whenever setText is called; Start and Update do
 * nothing.
 */
using UnityEngine;
using TMPro;

public class TMProTestTMPro : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI testText;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void setText()
    {
        testText.text = "The quick brown fox jumped over the lazy dog.";
        
    }

}
