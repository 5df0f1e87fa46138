using UnityEngine;
using DG.Tweening;


/// <summary>
/// One shape in the population bin, carrying the colour, shape and size that the pie charts count.
/// </summary>
public class RSDataItem : MonoBehaviour
{
    [SerializeField] private GameObject _highLightCircle;

    public SpriteRenderer spriteRenderer;
    public Rigidbody2D rb2D;
    public Collider2D c2D;

    public enum ItemColor
    {
        BLUE,
        GREEN,
        YELLOW
    }
    /// <summary>
    /// Set by the spawner; its index must line up with the entries in dataItemColors.
    /// </summary>
    public ItemColor itemColor;

    public enum ItemShape
    {
        CIRCLE,
        SQUARE
    }
    /// <summary>
    /// Not assigned by the spawner, so it has to be set on each prefab.
    /// </summary>
    public ItemShape itemShape;

    public enum ItemSize
    {
        SMALL,
        MEDIUM,
        LARGE
    }
    public ItemSize itemSize;

    /// <summary>
    /// References are filled here, as the item is made, so the pool can colour and reset it before
    /// it is first activated.
    /// </summary>
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb2D = GetComponent<Rigidbody2D>();
        c2D = this.GetComponent<Collider2D>();
    }

    public void turnOnHighlighter()
    {
        LeanTween.alpha(_highLightCircle, 1, 0.2f);
    }

    public void turnOffHighlighter()
    {
        LeanTween.alpha(_highLightCircle, 0, 0.2f);
    }
}
