/*
 * Builds, once in Start, a mesh of 60000 randomly placed, randomly colored vertices drawn as
 * single points.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class PointCloud : MonoBehaviour {
	private Mesh mesh;
	/// <summary>
	/// 60000 stays under the 65535-vertex limit of a mesh's default 16-bit index format.
	/// </summary>
	private int numPoints = 60000;
	// Use this for initialization
	void Start () {
		mesh = new Mesh();
		this.GetComponent<MeshFilter>().mesh = mesh;
		CreateMesh();
	}

	private void CreateMesh() {
		Vector3[] points = new Vector3[numPoints];
		int[] indecies = new int[numPoints];
		Color[] colors = new Color[numPoints];
		for(int i = 0; i < points.Length; i++){
			// Integer arguments select the int overload, whose maximum is exclusive, so each
			// coordinate is a whole number from -10 to 9.
			points[i] = new Vector3(Random.Range(-10,10),Random.Range(-10,10),Random.Range(-10,10));
			indecies[i] = i;
			colors[i] = new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f);
		}
		mesh.vertices = points;
		mesh.colors = colors;
		// The index array lists every vertex once, so Points topology draws one dot per vertex.
		mesh.SetIndices(indecies,MeshTopology.Points,0);
	}
}
