/*Container for the nav buttons */

using UnityEngine;
using UnityEngine.UI;

public class NavButtonFormatter : MonoBehaviour {

    [SerializeField]
    private RectMask2D _navButtonMask;
    [SerializeField]
    private GridLayoutGroup _navButtonGridLayoutGroup;
	// Use this for initialization
	void Start () {
        setNavButtonDimensions();
	}
	
    /// <summary>
    /// Makes a two-by-two grid: half the screen's pixel width by half the mask height, e.g. a
    /// 1080-pixel screen gives 540-wide cells.
    /// </summary>
    private void setNavButtonDimensions()
    {
        float tileWidth = Screen.width / 2f;
        float tileHeight = _navButtonMask.rectTransform.rect.height / 2f;

        _navButtonGridLayoutGroup.cellSize = new Vector2(tileWidth, tileHeight);
    }
}
