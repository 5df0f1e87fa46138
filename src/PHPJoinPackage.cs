/*
 * Holds an instance ID and a temporary key as two public strings, with no logic.
 */
using UnityEngine;

public class PHPJoinPackage : MonoBehaviour
{
    public string instanceID;
    public string tempKey;
}
