/*
 * A randomly built physics body. initStatling picks circle or square with equal odds and adds the
 * matching collider with the shared physics material. It then picks a uniform scale between 3 and
 * 9, sorts that into a size band, scales the rigidbody's mass and picks a colour name. die spawns
 * explosion particles in the body's colour, hides and stops the body, and destroys it one second
 * later.
 */
using UnityEngine;

public class Statling : MonoBehaviour
{
    public enum Shape { CIRCLE, SQUARE }

    public enum Size { SMALL, MEDIUM, LARGE }

    public enum ColorName { BLUE, PURPLE, RED, YELLOW }

    [SerializeField] public Collider2D coll2D;
    [SerializeField] public Rigidbody2D rb2D;
    [SerializeField] SpriteRenderer _spriteRenderer;

    [SerializeField] PhysicsMaterial2D _physMaterial2D;

    [SerializeField] Sprite _spriteCircle, _spriteSquare;
    Sprite _highlighter;
    [SerializeField] Sprite _highlightCircle, _highlightSquare;

    public int age;
    [SerializeField] Color[] _possibleColors;
    public Color color;
    public ColorName colorName;
    public Shape shape;
    public Size size;

    public bool canTriggerThreshold;

    [SerializeField] GameObject _explosionParticlesPrefab;
    
    void Start()
    {

    }

    public void initStatling()
    {
        float shapeRoll = Random.value;
        if (shapeRoll < 0.5f)
            shape = Shape.CIRCLE;
        else
            shape = Shape.SQUARE;
        
        if (shape == Shape.CIRCLE )
        {
            _spriteRenderer.sprite = _spriteCircle;
            _highlighter = _highlightCircle;
            coll2D = gameObject.AddComponent<CircleCollider2D>();
        }
        else
        {
            _spriteRenderer.sprite = _spriteSquare;
            _highlighter = _highlightSquare;
            coll2D = gameObject.AddComponent<BoxCollider2D>();
        }
        coll2D.sharedMaterial = _physMaterial2D;

        float scale = Random.Range(3f, 9f);
        transform.localScale = new Vector3(scale, scale, scale);
        // The bands are [3,5) SMALL, [5,7) MEDIUM and [7,9) LARGE, so 6.2 gives MEDIUM; a float
        // Random.Range can return exactly 9, which matches no band and leaves size unchanged.
        if (scale >= 3f && scale < 5f)
            size = Size.SMALL;
        else if (scale >= 5f && scale < 7f)
            size = Size.MEDIUM;
        else if (scale >= 7f && scale < 9f)
            size = Size.LARGE;

        // The prefab's mass is multiplied by half the scale, e.g. a mass of 1 at scale 6 becomes
        // 3.
        rb2D.mass *= scale / 2f;

        colorName = GetRandomEnum<ColorName>();
        // The enum position indexes the array, so _possibleColors needs at least four entries in
        // BLUE, PURPLE, RED, YELLOW order.
        _spriteRenderer.color = _possibleColors[(int)colorName];
    }

    static T GetRandomEnum<T>()
    {
        System.Array values = System.Enum.GetValues(typeof(T));
        // The integer Random.Range excludes its maximum, so each enum value is equally likely.
        return (T)values.GetValue(Random.Range(0, values.Length));
    }

    public void die()
    {
        var particleClone = Instantiate(_explosionParticlesPrefab, transform.position + new Vector3(0, 0, -1), Quaternion.identity);
        particleClone.GetComponent<ParticleSystem>().startColor = _spriteRenderer.color;

        _spriteRenderer.enabled = false;
        coll2D.enabled = false;
        rb2D.Sleep();

        Destroy(this.gameObject, 1f);
    }
}
