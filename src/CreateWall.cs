/*
 * Sizes a sprite collider child so it covers the UI rectangle of the object this sits on. Awake
 * caches the canvas scale and this object's RectTransform, then spawns the collider as a child.
 * Start, or any later caller of updateWallSize, runs a short delayed coroutine that recentres the
 * child and rescales it from the ratio of rect size to sprite size. The view mode decides whether
 * the width ratio goes to the x axis or the y axis.
 */
using UnityEngine;
using System.Collections;

public class CreateWall : MonoBehaviour {

	private Canvas _canvas;

	public GameObject wallColliderPrefab;
	public GameObject wallCollider;
	private RectTransform _rectTransform;

	[SerializeField] float _canvasScale;

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void Awake()
	{
		_canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		// Only the canvas's x scale is read, and the same value scales both axes of the collider.
		_canvasScale = _canvas.GetComponent<RectTransform>().localScale.x;
		_rectTransform = GetComponent<RectTransform>();
		wallCollider = Instantiate(wallColliderPrefab, transform.position,Quaternion.identity);
		wallCollider.transform.parent = gameObject.transform;
	}

	// Use this for initialization
	void Start ()
    {
        updateWallSize();
	}

    public void updateWallSize()
    {
		// Unity cannot start a coroutine on an inactive object, so resizing is skipped while the
		// wall is hidden.
		if(gameObject.activeInHierarchy == true)
		{			
			StartCoroutine(updateWallSizeCoroutine());			
		}
    }

	IEnumerator updateWallSizeCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		// original position should be 0,0,0
		wallCollider.transform.localPosition = Vector3.zero;

		float wallColliderWidth = wallCollider.GetComponent<SpriteRenderer>().bounds.extents.x * 2;
		float wallWidth = _rectTransform.sizeDelta.x;
		// For a sprite 2 units wide and a rect 100 units wide, scaleFactorX is 50, applied on top
		// of the current local scale.
		float scaleFactorX = wallWidth / wallColliderWidth;
		
		float wallColliderHeight = wallCollider.GetComponent<SpriteRenderer>().bounds.extents.y * 2;
		float wallHeight = _rectTransform.rect.height;
		float scaleFactorY = wallHeight / wallColliderHeight;

		if(SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.FREQUENCY_TABLE)
		{		
			wallCollider.transform.localScale = new Vector3(wallCollider.transform.localScale.x * scaleFactorX * _canvasScale,
				wallCollider.transform.localScale.y * scaleFactorY * _canvasScale);
		}
		else
		{
			// Outside the frequency table view the ratios are crossed, so the x scale follows the
			// rect height and the y scale the rect width.
			wallCollider.transform.localScale = new Vector3(wallCollider.transform.localScale.x * scaleFactorY * _canvasScale,
				wallCollider.transform.localScale.y * scaleFactorX * _canvasScale);
		}
		
	}	
	
	// Update is called once per frame
	void Update ()
    {
        
    }
}
