/*
 * Destroys its own GameObject secondsUntilDestroy seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroyer : MonoBehaviour
{
    public float secondsUntilDestroy = 1f;

    void Start () {
		Destroy(gameObject, secondsUntilDestroy);	
	}
	
}
