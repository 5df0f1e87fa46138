/*
 * A draggable numbered item for the frequency-table view. It finds the active data capsule whose
 * interval holds its number and turns inBinColor while it lies fully inside that capsule's walls.
 * When dropped or after falling too far, it either joins that capsule as a child or returns to the
 * main bin. Capsule membership is the transform parent, and each parent change is followed by the
 * affected capsule's updateFrequencyCount. While enabled, it reruns findCapsule on interval
 * reassignment, moves to its capsule on autofill, and fades out when the histogram completes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class OldStatling : MonoBehaviour
{
    /// <summary>
    /// This is shared by all instances, and each Start overwrites it with its own height, so the
    /// last one to start sets the value.
    /// </summary>
    public static float statlingSize = 0;
    private SpriteRenderer _spriteRenderer;
    public Collider2D coll2D;
    public Rigidbody2D rb2D;
    private TextMeshPro _numberText;
    private DataCapsuleManager _dataCapsuleManager;
    private DataCapsule _dataCapsule;

    public GameObject mainBin;
    public GameObject correctCapsule;
    public Color originalColor;
    public Color inBinColor;
    public Bounds spriteBounds;

    public bool inCorrectBin;
    public bool beingDragged;

    public float number;

    private Vector3 _mousePos;
    private Vector3 _currentPosition;

    public bool frozen = false;
    /// <summary>
    /// The world y below which the item is sent back to the main bin.
    /// </summary>
    private float _fallBounds = -15;

    void OnEnable()
    {
        DataCapsuleManager.assignedIntervals += findCapsule;
        Autofill.autoFill += moveToCorrectBin;
        DataCapsuleManager.OnHistogramComplete += fadeOut;
    }

    void OnDisable()
    {
        DataCapsuleManager.assignedIntervals -= findCapsule;
        Autofill.autoFill -= moveToCorrectBin;
        DataCapsuleManager.OnHistogramComplete -= fadeOut;
    }

    // Use this for initialization
    void Awake()
    {
        // Awake requires a scene object named "DataCapsuleManager".
        _dataCapsuleManager = GameObject.Find("DataCapsuleManager").GetComponent<DataCapsuleManager>();
        _numberText = GetComponentInChildren<TextMeshPro>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        rb2D = GetComponent<Rigidbody2D>();
        coll2D = GetComponent<Collider2D>();

        // Bounds are captured once here; the wall checks use only their extents, which is half the
        // sprite's size at that moment.
        spriteBounds = _spriteRenderer.bounds;
    }

    private void Start()
    {
        statlingSize = GetComponent<Renderer>().bounds.size.y;
        mainBin = GameObject.Find("MainBin");
        findCapsule();
    }

    // Update is called once per frame
    void Update()
    {
        if(SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.FREQUENCY_TABLE)
        {
            _numberText.color = Color.white;

            if (_dataCapsule != null)
            {
                checkIfInCorrectBin();
            }

            // checkFallBounds clears velocity every frame in this view, so physics never builds up
            // speed here.
            checkFallBounds();
        }
    }

    void OnMouseDrag()
    {
        followMousePointer();
        beingDragged = true;
    }

    private void OnMouseUp()
    {
        beingDragged = false;
        // The bin check runs before the move, so inCorrectBin reflects where the item was dropped.
        checkIfInCorrectBin();
        moveToAppropriatePosition();
    }

    void followMousePointer()
    {
        _mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

        _currentPosition = Camera.main.ScreenToWorldPoint(_mousePos);
        // The item is pinned at z = −0.9 while dragged.
        transform.position = new Vector3(_currentPosition.x, _currentPosition.y, -0.9f);
    }

    public void fadeOut()
    {
        LeanTween.alpha(gameObject, 0, 1f);
        // The number text fades to clear over the same second as the sprite's alpha.
        LeanTween.value(_numberText.gameObject, _numberText.color, Color.clear, 1f).setOnUpdate((Color val) =>
        {
            _numberText.color = val;
        });
    }

    public void setNumberText()
    {
        _numberText.text = number.ToString();
    }

    public void findCapsule()
    {
        // A number that no active capsule holds is left without one, not with the previous one.
        correctCapsule = null;
        _dataCapsule = null;
        foreach (GameObject cap in _dataCapsuleManager.dataCapsules)
        {
            Vector2 capInterval = cap.GetComponent<DataCapsule>().interval;

            // Intervals include both ends, and the first active match wins. Number 10 with
            // capsules [0,10] and [10,20] goes to [0,10] if that capsule is listed first.
            if (cap.activeInHierarchy && number >= capInterval.x && number <= capInterval.y)
            {
                correctCapsule = cap;
                _dataCapsule = cap.GetComponent<DataCapsule>();

                break;
            }
        }
    }

    void checkIfInCorrectBin()
    {
        // The whole sprite, not just its centre, must lie strictly inside all four capsule walls;
        // with no capsule for its number it is in no correct bin.
        if (_dataCapsule != null && inLeftWallBounds() && inRightWallBounds() && inFloorBounds() && inCeilingBounds())
        {
            inCorrectBin = true;
            _spriteRenderer.color = inBinColor;
        }
        else
        {
            inCorrectBin = false;
            _spriteRenderer.color = originalColor;
        }
    }

    bool inLeftWallBounds()
    {
        // Example: at x 5 with an extent of 0.5, the left edge is 4.5, which is inside a left wall
        // at 4.4.
        return transform.position.x - spriteBounds.extents.x > _dataCapsule.wallLeft.transform.position.x;
    }

    bool inRightWallBounds()
    {
        return transform.position.x + spriteBounds.extents.x < _dataCapsule.wallRight.transform.position.x;
    }

    bool inFloorBounds()
    {
        return transform.position.y - spriteBounds.extents.y > _dataCapsule.floor.transform.position.y;
    }

    bool inCeilingBounds()
    {
        return transform.position.y + spriteBounds.extents.y < _dataCapsule.ceiling.transform.position.y;
    }

    void moveBackToMainBin()
    {
        rb2D.velocity = Vector2.zero;
        LeanTween.move(gameObject, mainBin.transform.position, 1).setEase(LeanTweenType.easeOutQuart);
    }

    void moveToCorrectBin()
    {
        // A statling whose number no capsule holds stays where it is.
        if (correctCapsule != null)
            StartCoroutine(moveToCorrectBinCoroutine());
    }

    IEnumerator moveToCorrectBinCoroutine()
    {
        rb2D.velocity = Vector2.zero;
        // The parent changes right away, before the tween ends, so the capsule's recount includes
        // the item at once.
        LeanTween.move(gameObject, correctCapsule.transform.position, 2).setEase(LeanTweenType.easeOutExpo);
        transform.parent = correctCapsule.transform;
        transform.parent.GetComponent<DataCapsule>().updateFrequencyCount();

        while(LeanTween.isTweening(gameObject))
        {
            yield return null;
        }
    }

    void moveToAppropriatePosition()
    {
        rb2D.velocity = Vector2.zero;
        if (!inCorrectBin)
        {
            if (transform.parent != null)
            {
                DataCapsule prevCapsule = transform.parent.GetComponent<DataCapsule>();
                // The item is unparented before the old capsule recounts, so the count leaves it
                // out. An item still in the main bin has no capsule to recount.
                transform.parent = null;
                if (prevCapsule != null)
                {
                    prevCapsule.updateFrequencyCount();
                }
            }

            moveBackToMainBin();
        }
        else
        {
            // inCorrectBin can be true only when findCapsule set both capsule fields, so
            // correctCapsule is not null here. Dropping the item again in the same capsule
            // triggers another recount.
            transform.parent = correctCapsule.transform;
            transform.parent.GetComponent<DataCapsule>().updateFrequencyCount();
        }
    }

    void checkFallBounds()
    {
        rb2D.velocity = Vector2.zero;

        if (transform.position.y < _fallBounds)
        {
            // As in moveToAppropriatePosition, the capsule it leaves recounts without it.
            DataCapsule prevCapsule = transform.parent != null ? transform.parent.GetComponent<DataCapsule>() : null;
            transform.parent = null;
            if (prevCapsule != null)
            {
                prevCapsule.updateFrequencyCount();
            }
            moveBackToMainBin();

        }
    }
}
