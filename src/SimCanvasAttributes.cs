using UnityEngine;

public class SimCanvasAttributes : MonoBehaviour {

	// Used to convert between real pixels and virtual pixels and help with scaling nodes
	// Basically sets things on the same scale as the canvas (Rect, width, height, position)
	public static readonly float canvasScale = 0.025f;
}
