using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Caches the first WMG_Node found under this object when Start runs.
/// </summary>
public class GraphNodeParent : MonoBehaviour {

    public WMG_Node nodes;
	// Use this for initialization
	void Start ()
    {
        nodes = GetComponentInChildren<WMG_Node>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
