#pragma warning disable 649
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Drops random letters of _word at random x positions around the spawn point, every 0.1 to 0.2 s.
/// </summary>
public class WordCloud : MonoBehaviour
{
    [SerializeField] private Rigidbody2D _rb2D;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private GameObject _spawnPos;
    [SerializeField] private GameObject _canvas;

    [SerializeField] private ObjectPoolerScript objectPooler;

    [SerializeField] string _word = "CREATE";
    [SerializeField] private TextMeshProUGUI _wordText;
    [SerializeField] private Color _color;
    float _dropRange;

    private void OnEnable()
    {
        // Reserves room for up to 15000 tweens.
        LeanTween.init(15000);
    }

    // Start is called before the first frame update
    void Start()
    {
        setWord();

        // Extents are half the sprite width. So extents 1.5 give 3, and drops land up to 3 units
        // either side of the spawn point. Set before the rain, whose first letter drops at once.
        _dropRange = _spriteRenderer.sprite.bounds.extents.x * 2;
        StartCoroutine(rain());
        _rb2D.velocity = new Vector2(0.1f, 0);
    }

    private void setWord()
    {
        _wordText.text = _word;
    }

    IEnumerator rain()
    {
        while (true)
        {
            GameObject letterDrop = objectPooler.GetPooledObject();
            // The integer Range excludes its maximum, so the index stays inside the word. An empty
            // word would throw here.
            char c = _word[Random.Range(0, _word.Length)];
            string letter = string.Empty + c;

            letterDrop.GetComponent<LetterDrop>().setLetter(letter, _color);
            letterDrop.transform.SetParent(_canvas.transform);
            letterDrop.SetActive(true);
            letterDrop.transform.position = new Vector3(_spawnPos.transform.position.x + (Random.Range(-_dropRange, _dropRange)),
                                                        _spawnPos.transform.position.y);
                                                               
            // That works out to 5 to 10 letters per second.
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
    }
}
#pragma warning restore 649
