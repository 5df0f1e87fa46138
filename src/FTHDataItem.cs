/*
 * A draggable numbered item that sits either in the population bin or in one of the sample groups.
 * findCorrectGroup picks the group whose interval holds the item's number. From then on, Update
 * re-tests each frame whether the item lies inside that group's walls. When a drag ends outside
 * the population bin, the item joins its group if it is inside it, or else tweens back to the bin,
 * and then fires CheckAllInCorrectBin. The NewPopulation and Autofill events send it to the bin or
 * to its group. Most of these paths use _fthSampleGroup, so it must be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DWMaths;

public class FTHDataItem: MonoBehaviour
{
	/// <summary>
	/// Assigned by FTHPopulationBin when the item is spawned.
	/// </summary>
	public ObveNex.SetItem setItem;
	[SerializeField] FTHSampleGroupManager _fthSampleGroupManager;
	[SerializeField] FTHSampleGroup _fthSampleGroup;
	FTHPopulationBin _populationBin;

	public List<GameObject> dataItemsInGroup;
    public GameObject correctSampleGroup;

	public int number;
	public float size;
	public TextMeshPro numberText;
	public bool isScaled;
	public bool frozen;

	public Vector3 baseScale = new Vector3(6f,6f,6f);
	public float scaleIncrease = 2.8f;
	public float yIncrease = 0.2f;

    /// <summary>
    /// Stays false until findCorrectGroup finds a match, so Update doesn't read the walls of an
    /// unset group.
    /// </summary>
    bool _foundCorrectGroup = false;
    /// <summary>
    /// Recomputed every frame once a group is found; FTHInteractablesManager reads it to decide
    /// whether all items are placed.
    /// </summary>
    public bool inCorrectGroup;
	public bool beingDragged = false;

	public Color originalColor;
	
	Vector3 _mousePos;
	Vector3 _currentPosition;

	public Rigidbody2D rb2D;
	public Collider2D coll2D;
	public SpriteRenderer spriteRenderer;
	public float populationCheckTimer = 5.0f;
	

	void OnEnable()
    {
        FTHEventManager.StartListening("NewPopulation", moveToPopulationBin);
		FTHEventManager.StartListening("Autofill", moveToCorrectBin); 
    }

    void OnDisable()
    {
        FTHEventManager.StopListening("NewPopulation", moveToPopulationBin);
		FTHEventManager.StopListening("Autofill", moveToCorrectBin); 
    }


	void Awake()
	{
		// Both objects are looked up by name, so the scene must contain "PopulationBin" and
		// "FTHSampleGroups". The manager found here replaces any value set in the inspector.
		_populationBin = GameObject.Find("PopulationBin").GetComponent<FTHPopulationBin>();
        _fthSampleGroupManager = GameObject.Find("FTHSampleGroups").GetComponent<FTHSampleGroupManager>();
		size = GetComponent<SpriteRenderer>().bounds.size.y; // diameter
		// Parenting to the bin here makes every new item start out as part of the population.
		gameObject.transform.SetParent(_populationBin.transform);
	}

	void Update()
	{
		// Counts down only while non-negative, so it stops just below zero.
		if (populationCheckTimer >= 0.0f)
			populationCheckTimer -= Time.deltaTime;
        
		if (_foundCorrectGroup)
			checkIfInCorrectGroup();
	}

    void OnMouseDrag()
    {
        followMousePointer();
		beingDragged = true;
		transform.position = new Vector3(_currentPosition.x, _currentPosition.y + yIncrease);
    }

	/// <summary>
	/// Clearing the velocity stops the item from carrying the drag's momentum after release.
	/// </summary>
	void OnMouseUp()
	{
		rb2D.velocity = Vector2.zero;
		beingDragged = false;
		// An item dropped back inside the population bin is neither reparented nor reported.
		if (checkIfInPopulationBin() != true)
		{
			if (!inCorrectGroup)
			{
				moveToPopulationBin();
			}
			
			else
			{
				transform.SetParent(_fthSampleGroup.gameObject.transform);
			}

			FTHEventManager.TriggerEvent("CheckAllInCorrectBin");
		}
		// Refreshes the group's item list after every drop, whichever branch ran.
		_fthSampleGroup.updateDataItemList();
		StartCoroutine(doubleCheckInCorrectGroup());// there were issues with quick removals of the groups when I didn't use this
		
		if (isScaled)
		{
			isScaled = false;
		}
	}

	/// <summary>
	/// Runs the drop check again 0.1 s later, after Update has recomputed inCorrectGroup from the
	/// settled position.
	/// </summary>
	IEnumerator doubleCheckInCorrectGroup()
    {
         yield return new WaitForSeconds(0.1f);
		 if (checkIfInPopulationBin() != true)
			{
				if (!inCorrectGroup)
				{
					moveToPopulationBin();
				}
				
				else
				{
					transform.SetParent(_fthSampleGroup.gameObject.transform);
				}
				FTHEventManager.TriggerEvent("CheckAllInCorrectBin");
			}
		_fthSampleGroup.updateDataItemList();

    }

	//-------------- Mouse Follow Methods --------------
	void followMousePointer()
	{
		transform.rotation = Quaternion.Euler(Vector3.zero);
		_mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
		// The screen-to-world result is kept in _currentPosition, which OnMouseDrag reuses for the
		// lifted position.
		_currentPosition = Camera.main.ScreenToWorldPoint(_mousePos);
		transform.position = new Vector3(_currentPosition.x, _currentPosition.y + yIncrease);
		transform.localPosition = new Vector3(0f,yIncrease,0f);
	}
   

    public void findCorrectGroup()
    {
		// The first active group whose inclusive interval holds the number wins. For example,
		// number 24 matches an interval of (22, 24). If nothing matches, the previous group and
		// flag are kept.
		foreach (FTHSampleGroup fthSampleGroup in _fthSampleGroupManager.sampleGroups)
		{
			Vector2 groupInterval = fthSampleGroup.interval;

			if (fthSampleGroup.gameObject.activeInHierarchy == true && number >= groupInterval.x && number <= groupInterval.y)
			{
				correctSampleGroup = fthSampleGroup.gameObject;
				_fthSampleGroup = fthSampleGroup;
				_foundCorrectGroup = true;

				// Reparents straight away only if the item already lies inside the group's walls.
				if (inCorrectGroup)
				{
					transform.SetParent(correctSampleGroup.transform);
				}
				break;

            }
		}
    }

	public void turnOffPhysics()
	{
		// With the collider off and the body kinematic, a teleport can't trigger collisions or let
		// gravity pull the item away.
		coll2D.enabled = false;
		rb2D.isKinematic = true; 
	}

	public void turnOnPhysics()
	{
		coll2D.enabled = true;
		rb2D.isKinematic = false; 
	}
	//-------------- Bin Methods --------------
	void checkIfInCorrectGroup()
	{
		if (inLeftWallBounds() && inRightWallBounds() && inFloorBounds() && inCeilingBounds())
		{
			inCorrectGroup = true;
		}
		else
		{
			inCorrectGroup = false;
		}
	}

	bool inLeftWallBounds()
	{
		// Using 0.9 of the half-width lets the sprite overlap a wall by a tenth of its half-width.
		// With an extent of 0.5, up to 0.05 of overlap still counts as inside.
		if (transform.position.x - spriteRenderer.bounds.extents.x * 0.9f >= _fthSampleGroup.wallLeft.transform.position.x)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

		bool inRightWallBounds()
	{
		if (transform.position.x + spriteRenderer.bounds.extents.x * 0.9f <= _fthSampleGroup.wallRight.transform.position.x)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

		bool inFloorBounds()
	{
		if (transform.position.y - spriteRenderer.bounds.extents.y * 0.9f >= _fthSampleGroup.floor.transform.position.y)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

		bool inCeilingBounds()
	{
		if (transform.position.y + spriteRenderer.bounds.extents.y * 0.9f <= _fthSampleGroup.ceiling.transform.position.y)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Unlike the group test, this uses full extents and strict comparisons, so the item must lie
	/// wholly inside the population bin.
	/// </summary>
	bool checkIfInPopulationBin()
	{
		if (inPopLeftWallBounds() && inPopRightWallBounds() && inPopFloorBounds() && inPopCeilingBounds())
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool inPopLeftWallBounds()
	{
		if (transform.position.x - spriteRenderer.bounds.extents.x > _populationBin.leftWall.transform.position.x)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool inPopRightWallBounds()
	{
		if (transform.position.x + spriteRenderer.bounds.extents.x < _populationBin.rightWall.transform.position.x)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool inPopFloorBounds()
	{
		if (transform.position.y - spriteRenderer.bounds.extents.y > _populationBin.floor.transform.position.y)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool inPopCeilingBounds()
	{
		if (transform.position.y + spriteRenderer.bounds.extents.y < _populationBin.ceiling.transform.position.y)
		{
			return true;
		}
		else
		{
			return false;
		}
	}


	/// <summary>
	/// Keeps the field and its label in step; findCorrectGroup matches on number.
	/// </summary>
	public void setNumberAndNumberText(int num)
	{
		number = num;
		numberText.text = num.ToString();
	}

	


	void moveToPopulationBin()
	{
		StartCoroutine(moveToPopulationBinCoroutine());
	}

	/// <summary>
	/// Reparents first, then tweens to the bin's centre over 0.3 s. It waits until no tween runs on
	/// the item before refreshing the group's list.
	/// </summary>
	IEnumerator moveToPopulationBinCoroutine()
	{
        gameObject.transform.SetParent(_populationBin.transform);
		LeanTween.move(gameObject, _populationBin.gameObject.transform.position, 0.3f);
        while (LeanTween.isTweening(gameObject))
            yield return null;
        
        _fthSampleGroup.updateDataItemList();
	}

	public void moveToNewFreqTableGroup()
	{
		// Physics is off only for the instant move and then comes back on.
		turnOffPhysics();
		instantlyMoveToCorrectBin();
		turnOnPhysics();
	}

	void instantlyMoveToCorrectBin()
	{
		transform.position = new Vector2(_fthSampleGroup.gameObject.transform.position.x + UnityEngine.Random.Range(-1f,1f), _fthSampleGroup.gameObject.transform.position.y); // the random parts is so that they don't all stack on top of each other perfectly.
		_fthSampleGroup.updateDataItemList();
	}

	void moveToCorrectBin()
	{
		StartCoroutine(moveToCorrectBinCoroutine());
	}

	/// <summary>
	/// Unlike the move to the population bin, the parent and the group's list change at once,
	/// before the one-second tween ends.
	/// </summary>
	IEnumerator moveToCorrectBinCoroutine()
	{
		rb2D.velocity = Vector2.zero;
		LeanTween.move(gameObject, _fthSampleGroup.gameObject.transform.position, 1f).setEase(LeanTweenType.easeInOutExpo);
		gameObject.transform.SetParent(_fthSampleGroup.gameObject.transform);
		_fthSampleGroup.updateDataItemList();
		while (LeanTween.isTweening(gameObject))
				yield return null;
	}

}
