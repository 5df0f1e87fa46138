using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Serialized references for a single message panel and its text, looked up by id.
/// </summary>
public class MessageContainer : MonoBehaviour {

	// Standard message Container

	public int id;
	public RectTransform messagePanel;
	public RectTransform messageHighlighter;
	public TextMeshProUGUI messageText;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
