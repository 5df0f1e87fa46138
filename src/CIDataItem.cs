/*
 * Sets a pooled data item's scale from its size value and gives it a random colour from a set
 * list.
 */
using UnityEngine;

using TMPro;
using ObveNex;

public class CIDataItem : MonoBehaviour
{
	public Rigidbody2D rb2D;
	public Collider2D coll2D;
	public SpriteRenderer spriteRenderer;
	public SetItem setItem;

	public float size;
	float _adjustedSize;
	public Color[] colors;

	

	// Start is called before the first frame update
	void Start()
	{
		rb2D = GetComponent<Rigidbody2D>();
		
	}
	public void setSize(float s)
	{
		size = s;
		// The square root makes the item's area grow in step with its size: a size of 4 gives a
		// scale of 2 on each axis.
		_adjustedSize = Mathf.Sqrt(s);
		transform.localScale = new Vector2(_adjustedSize, _adjustedSize);

        transform.localScale *= SimCanvasAttributes.canvasScale;
	}
	public void setRandomColor()
	{
		// The integer Random.Range excludes its upper bound, so any index from 0 to colors.Length
		// - 1 can be picked.
		spriteRenderer.color = colors[Random.Range(0, colors.Length)];
	}
}
