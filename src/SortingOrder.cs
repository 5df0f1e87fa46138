using UnityEngine;

/// <summary>
/// Sets the renderer's order in layer from the field every frame, so changes made at runtime take
/// effect.
/// </summary>
public class SortingOrder : MonoBehaviour
{
	Renderer _renderer;

	public string sortingLayer;

	public int sortingOrder = 1;

    // Start is called before the first frame update
    void Start()
    {
    	_renderer = GetComponent<Renderer>();
        _renderer.sortingOrder = sortingOrder;
        // Reads the layer name back from the renderer; setting this field has no effect on the
        // renderer.
        sortingLayer = _renderer.sortingLayerName;
    }

    // Update is called once per frame
    void Update()
    {
    	_renderer.sortingOrder = sortingOrder;	
    }
}
