/*
 * A letter on a physics body whose text is reset to black each time it is enabled. setLetter sets
 * the character. fadeAndDisable tweens the colour to clear over one second, then deactivates the
 * GameObject instead of destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SplashDroplet : MonoBehaviour
{
    [SerializeField] public Rigidbody2D rb2D;
    [SerializeField] public TextMeshProUGUI letterText;

    private void OnEnable()
    {
        letterText.color = Color.black;
    }

    public void setLetter(string letter)
    {
        letterText.text = letter;
    }

    public void fadeAndDisable()
    {
        StartCoroutine(fadeAndDisableCoroutine());
    }

    IEnumerator fadeAndDisableCoroutine()
    {
        LeanTween.value(letterText.gameObject, letterText.color, Color.clear, 1f).setOnUpdate((Color val) => { letterText.color = val; });
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }
}
