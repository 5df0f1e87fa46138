using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Die : MonoBehaviour
{
    /// <summary>
    /// Index i+1 is the face value read by WhichSide. _numberTexts must follow the same order.
    /// </summary>
    private Vector3[] faces = new Vector3[6] { Vector3.up, Vector3.right, Vector3.forward, -Vector3.forward, -Vector3.right, -Vector3.up };

    private DieManager _dieManager;

    private Rigidbody _rb;

    [SerializeField]
    private Renderer _renderer;

    public int rolledValue;

    public bool rolling;

    [SerializeField]
    private Color[] possibleColors;

    [SerializeField]
    private List<TextMeshPro> _numberTexts;

    private GameObject _numberDestination;

    void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _numberDestination = GameObject.Find("NumbersDestination");
        _dieManager = GameObject.Find("DieManager").GetComponent<DieManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (checkIfStill() && rolling)
        {
            int side = WhichSide();

            // A die resting tilted reads the face nearest up, so -1 would mean no face above the
            // horizon; then the old rolledValue stays unchanged.
            if (side == -1) //sometimes the dice don't fall flat, this checks to see if they fall flat
            {
                Debug.Log("at an angle");
            }
            else
            {
                rolledValue = side;
            }
            rolling = false;
        }
    }

    /// <summary>
    /// The short wait before setting rolling stops Update from reading the still velocity before
    /// the impulse takes effect.
    /// </summary>
    public IEnumerator RollDie()
    {
        Vector3 force = Vector3.forward * Random.Range(-1.0f, 1.0f)
            + Vector3.up * Random.Range(100f, 143f) //this rolling force was calibrated to fit the dice rolling scene
            + Vector3.right * Random.Range(-25f, 25f);

        _rb.AddForce(force, ForceMode.Impulse);
        Vector3 v = Vector3.forward;
        v = Random.rotation * v;
        _rb.AddTorque(v * 135f, ForceMode.Impulse);


        yield return new WaitForSeconds(.01f);

        rolling = true;
    }

    private int WhichSide()
    {
        int side = -1;
        float nearestDot = 0f;
        for (int i = 0; i < faces.Length; i++)
        {
            // The face whose normal has the largest dot product with world up is on top: 1 on a
            // die lying flat, less on one leaning on a wall or another die.
            float dot = Vector3.Dot(Vector3.up, transform.TransformDirection(faces[i]));
            if (dot > nearestDot)
            {
                nearestDot = dot;
                side = i + 1;
            }
        }
        return side;
    }

    public bool checkIfStill()
    {
        // Requires an exact zero velocity, so a body that never fully sleeps never counts as
        // still.
        if (_rb.velocity.x == 0)
        {
            if (_rb.velocity.y == 0)
            {
                if (_rb.velocity.z == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void setColor()
    {
        _renderer.material.color = possibleColors[Random.Range(0, possibleColors.Length)];
    }

    public void resetDie()
    {
        StartCoroutine(resetDieCoroutine());
    }

    private IEnumerator resetDieCoroutine()
    {
        for (int i = 0; i < _numberTexts.Count; i++)
        {
            _numberTexts[i].gameObject.SetActive(false);
        }

        // The texts are switched off for one frame and then back on.
        yield return null;
        for (int i = 0; i < _numberTexts.Count; i++)
        {
            _numberTexts[i].gameObject.SetActive(true);
        }

    }

    public void moveTopNumberToGraph()
    {
        StartCoroutine(moveTopNumberToGraphCoroutine());
    }

    private IEnumerator moveTopNumberToGraphCoroutine()
    {
        // rolledValue must be 1..6. The default of 0 would index -1.
        _numberTexts[rolledValue-1].gameObject.GetComponent<DieNumber>().moveNumberToGraph(_numberDestination.transform.position);

        // Waits for the number's flight to the graph before updating the total.
        yield return new WaitForSeconds(.9f);

        _dieManager.updateDiceTotalValueText(rolledValue);
    }

}
