/*
 * Writes a fixed sentence into a legacy Unity UI Text whenever setText is called; Start and Update
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TMProTestUnityText : MonoBehaviour
{
    [SerializeField]
    private Text testText;

      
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
