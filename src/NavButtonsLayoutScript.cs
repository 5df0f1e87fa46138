/*
 * Sizes the nav grid's cells once on Start so that three columns by five rows fit the mask.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavButtonsLayoutScript : MonoBehaviour {

    public List<GameObject> gameObjects;
    public GridLayoutGroup navButtonGridLayoutGroup;
	public RectTransform navButtonMaskRectTrans;
	public RectTransform navButtonViewFrame;

	// Use this for initialization
	void Start () {
        positionGameObjects();
    }

	//Originally called via event. 
    public void positionGameObjects()
	{
		float hPadding = 10f;
		float vPadding = 10f;
		// Each cell is a third of the width and a fifth of the height, minus 10 of padding each
		// way, e.g. a width of 600 gives cells 190 wide.
		float cellWidth = navButtonMaskRectTrans.rect.width / 3f - hPadding;
		float cellHeight = navButtonMaskRectTrans.rect.height / 5f - vPadding;

		navButtonGridLayoutGroup.cellSize = new Vector2(cellWidth, cellHeight);
    }
}
