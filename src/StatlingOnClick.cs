/*
 * Each frame, places a point under the mouse 10 units in front of the main camera; a left click
 * spawns statlingPrefab there.
 */
using UnityEngine;

public class StatlingOnClick : MonoBehaviour
{
    public GameObject statlingPrefab;

    Vector3 _spawnPos;

    void Start()
    {

    }

    void Update()
    {
        _spawnPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f));

        if (Input.GetMouseButtonDown(0))
            Instantiate(statlingPrefab, _spawnPos, Quaternion.identity);
    }
}
