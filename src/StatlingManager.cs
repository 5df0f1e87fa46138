/*
 * Holds only empty Start and Update methods.
 */
using UnityEngine;
using TMPro;

public class StatlingManager : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
