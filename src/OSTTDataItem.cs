/*
 * A sized, colourable data item with 2D physics. Its scale comes from a size value, and a
 * highlight circle fades in or out over 0.2 s.
 */
using ObveNex;
using UnityEngine;

public class OSTTDataItem : MonoBehaviour
{
    public Rigidbody2D rb2D;
    public Collider2D coll2D;
    public SpriteRenderer spriteRenderer;

    public float size;
    private float _adjustedSize;

    public SetItem setItem;

    [SerializeField]
    private GameObject _highLightCircle;

    public Color[] colors;

	void Start () {
        rb2D = GetComponent<Rigidbody2D>();
    }

    public void setSize(float s)
    {
        size = s;
        // A square-root scale makes the area proportional to size, e.g. size 4 gives scale 2 times
        // canvasScale.
        _adjustedSize = Mathf.Sqrt(s);
        transform.localScale = new Vector2(_adjustedSize, _adjustedSize);
        transform.localScale *= SimCanvasAttributes.canvasScale;
    }

    public void turnOnHighlighter()
    {
        LeanTween.alpha(_highLightCircle, 1f, 0.2f);
    }

    public void turnOffHighlighter()
    {
        LeanTween.alpha(_highLightCircle, 0f, 0.2f);
    }

    public void setRandomColor()
    {
        // The integer Random.Range excludes its upper bound, so any index can be picked. An empty
        // palette throws.
        spriteRenderer.color = colors[Random.Range(0, colors.Length)];
    }
}
