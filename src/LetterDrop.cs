/*
 * Drives one falling letter drop that displays a letter. When it hits an object tagged "Ground",
 * it hides and splashes eleven pooled droplets showing the lowercase letter. A second later it
 * deactivates itself and the pool's objects. OnEnable turns the collider back on, so a reused drop
 * can land again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LetterDrop : MonoBehaviour
{
    [SerializeField]
    private ObjectPoolerScript _objectPooler;

    [SerializeField]
    private CircleCollider2D _circleCollider2D;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _splashParticlesPrefab;
    [SerializeField]
    private GameObject _splashSpawnPos;
    [SerializeField]
    private TextMeshProUGUI _letterText;
    private string _letter = "A";

    /// <summary>
    /// Maps each uppercase letter A to Z to its lowercase form. SplashLetters looks up _letter
    /// here, so it must be one of these 26 keys.
    /// </summary>
    private Dictionary<string, string> letterDictionary = new Dictionary<string, string>();

    private void OnEnable()
    {
        _circleCollider2D.enabled = true;
    }

    private void Awake()
    {
        initLetterDictionary();
    }

    void initLetterDictionary()
    {
        letterDictionary.Add("A", "a");
        letterDictionary.Add("B", "b");
        letterDictionary.Add("C", "c");
        letterDictionary.Add("D", "d");
        letterDictionary.Add("E", "e");
        letterDictionary.Add("F", "f");
        letterDictionary.Add("G", "g");
        letterDictionary.Add("H", "h");
        letterDictionary.Add("I", "i");
        letterDictionary.Add("J", "j");
        letterDictionary.Add("K", "k");
        letterDictionary.Add("L", "l");
        letterDictionary.Add("M", "m");    
        letterDictionary.Add("N", "n");
        letterDictionary.Add("O", "o");
        letterDictionary.Add("P", "p");
        letterDictionary.Add("Q", "q");
        letterDictionary.Add("R", "r");
        letterDictionary.Add("S", "s");
        letterDictionary.Add("T", "t");
        letterDictionary.Add("U", "u");
        letterDictionary.Add("V", "v");
        letterDictionary.Add("W", "w");
        letterDictionary.Add("X", "x");
        letterDictionary.Add("Y", "y");
        letterDictionary.Add("Z", "z");
    }

    public void setLetter(string letter, Color color)
    {
        _letter = letter;
        _letterText.text = letter;

        // Fades from the current text colour to color over one second.
        LeanTween.value(_letterText.gameObject, _letterText.color, color, 1f).setOnUpdate((Color val) =>
        {
            _letterText.color = val;
        });
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ground"))
        {
            // The coroutine disables the collider at once, so the drop stops taking further
            // contacts.
            StartCoroutine(destroyDropCoroutine());
        }
    }

    IEnumerator destroyDropCoroutine()
    {
        _letterText.color = Color.clear;
        _circleCollider2D.enabled = false;


        SplashLetters();

        yield return new WaitForSeconds(1f);

        gameObject.SetActive(false);

        // Deactivates every object in the pool, not only the droplets this drop spawned.
        for (int i = 0; i < _objectPooler.pooledObjects.Count; i++)
        {
            _objectPooler.pooledObjects[i].SetActive(false);
        }

    }

    private void SplashLetters()
    {
        // Runs for i = 0 to 10 inclusive, spawning eleven droplets.
        for (int i = 0; i <= 10; i++)
        {

            // The integer overload of Range gives whole degrees 0 to 179, so sin is never negative
            // and droplets spawn in the upper half circle. Each droplet lies 0.1 to 1 radius out,
            // with separate factors for x and y.
            float angle = UnityEngine.Random.Range(0, 180);
            float x = _circleCollider2D.radius * UnityEngine.Random.Range(.1f, 1f) * Mathf.Cos(angle * Mathf.PI / 180) + transform.position.x;
            float y = _circleCollider2D.radius * UnityEngine.Random.Range(.1f, 1f) * Mathf.Sin(angle * Mathf.PI /  180) + transform.position.y;
            Vector2 spawnPos = new Vector2(x, y);

            GameObject letter = _objectPooler.GetPooledObject();
            SplashDroplet droplet = letter.GetComponent<SplashDroplet>();

            droplet.setLetter(letterDictionary[_letter]);

            // Parented to the drop before activation and placement, so deactivating the drop also
            // hides its droplets.
            letter.transform.SetParent(transform);
            letter.SetActive(true);
            letter.transform.position = spawnPos;

            // Points from the drop's centre to the droplet, so each droplet is pushed outward.
            Vector2 dir = new Vector2(letter.transform.position.x - transform.position.x, letter.transform.position.y - transform.position.y).normalized;

            droplet.rb2D.AddForce(dir * 2f, ForceMode2D.Force);
            droplet.fadeAndDisable();
        }   
    }
}
