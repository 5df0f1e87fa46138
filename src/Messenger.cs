/*
 * Shows and hides tooltip-style messages using a pool of message containers. The first access to
 * Msg attaches the component to an object found by name. Unity runs Awake during AddComponent when
 * that object is active, so the pool exists before signal() is first called. signal() records the
 * action in a signal registry and asks it for a message. A SHOWING message gets a pooled container
 * with a new id, a highlight box around a named target and a text panel placed by quadrant. A
 * REMOVED message hides every container carrying its id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Messenger : MonoBehaviour {

	/// <summary>
	/// Loaded from Resources in Awake, and also used when the pool grows in GetPooledMessageObject.
	/// </summary>
	private GameObject _messageContainerPrefab;
	[SerializeField]
	private List<GameObject> pooledMessageGOs;
	public int messagePoolAmount = 3;
	public bool poolWillGrow = true;
	/// <summary>
	/// The next id to hand out. It starts at 0 and only increases, so ids of shown messages never
	/// repeat.
	/// </summary>
	private int messageID = 0;

	#region singleton
	private static Messenger _msg;
	public static Messenger Msg{
		get {
			return _msg ?? (_msg = initMessenger());
		}
	}
	/// <summary>
	/// The object the messenger lives on. Shown containers are re-parented under it.
	/// </summary>
	private static GameObject _layer;
	private static Messenger initMessenger(){
		_layer = GameObject.Find("CLTTooltipCanvas");

		return _layer.AddComponent<Messenger>();
	}
	#endregion

	private MessagingSystem.SigReg _sigReg = new MessagingSystem.SigReg() ;


	private Color _color;
	/// <summary>
	/// Read once when the component is created, then used to turn the highlighter's local height
	/// into world units for pivotShift.
	/// </summary>
	private float _canvasScale = SimCanvasAttributes.canvasScale;

	void Awake(){
		_messageContainerPrefab = Resources.Load("MessageContainer") as GameObject;

		//Pool generation
		pooledMessageGOs = new List<GameObject>();
		for (int i = 0; i < messagePoolAmount; i++) {
			GameObject messageContainerGO = Instantiate(_messageContainerPrefab);
			messageContainerGO.SetActive(false);
			pooledMessageGOs.Add(messageContainerGO);
		}
	}

	public void signal(string action, float optionalFloat = -1f, int optionalInt = -1, string optionalString = ""){
		MessagingSystem.Signal s = new MessagingSystem.Signal(action);
		// The registry returns a count for this action, and checkRegistry uses the action and that
		// count to choose a message. A null result means there is nothing to show or remove.
		int sigCount = _sigReg.setSignal(s);
		MessagingSystem.Message toPost = _sigReg.checkRegistry(s.action, sigCount);
		if (toPost != null) {
			switch (toPost.status) {
			case MessagingSystem.Message.Status.SHOWING:
				GameObject messageContainerGO = GetPooledMessageObject();
				messageContainerGO.SetActive(true);
				MessageContainer messageContainer = messageContainerGO.GetComponent<MessageContainer>();
				// Each shown container and its message get a new, increasing id, so a REMOVED signal
				// can find the container that carries it.
				messageContainer.id = toPost.id = messageID;
				messageID++;
				// Re-parenting can carry over a scale, so the scale is reset to one to show the
				// container at the layer's own scale.
				messageContainerGO.transform.SetParent(_layer.transform);
				messageContainerGO.transform.localScale = Vector3.one;
				messageContainerGO.transform.position = Vector3.zero;

				RectTransform rtTarget = GameObject.Find(toPost.targetGameObject).GetComponent<RectTransform>();
				// Adds 10 units of padding, e.g. a 100x40 target gets a 110x50 highlight box
				// centred on it.
				messageContainer.messageHighlighter.sizeDelta = new Vector2(rtTarget.rect.width + 10, rtTarget.rect.height+10);
				messageContainer.messageHighlighter.position = rtTarget.transform.position;
				messageContainer.messageText.text = toPost.msg;

				int quad = getQuadrant(messageContainer.messageHighlighter);
				// Half the box height in world units, e.g. a height of 50 at canvas scale 0.5
				// gives 12.5. The panel is placed at the box's top or bottom edge, with its pivot
				// corner chosen so it extends away from the quadrant's corner.
				float pivotShift = messageContainer.messageHighlighter.sizeDelta.y / 2f * _canvasScale;

				// A position exactly on either axis makes getQuadrant return 0. No case matches 0,
				// so the panel keeps whatever pivot and position it last had.
				switch(quad){
				//1 is upper left
				case 1:
					messageContainer.messagePanel.pivot = new Vector2(0f, 1f);
					messageContainer.messagePanel.position = new Vector2(
						messageContainer.messageHighlighter.position.x,
						messageContainer.messageHighlighter.position.y - pivotShift);
					break;
					//2 is upper right
				case 2:
					messageContainer.messagePanel.pivot = new Vector2(1f,1f);
					messageContainer.messagePanel.position = new Vector2(
						messageContainer.messageHighlighter.position.x,
						messageContainer.messageHighlighter.position.y - pivotShift);
					break;
					//3 is bottom right
				case 3:
					messageContainer.messagePanel.pivot = new Vector2(1f, 0f);
					messageContainer.messagePanel.position = new Vector2(
						messageContainer.messageHighlighter.position.x, 
						messageContainer.messageHighlighter.position.y + pivotShift);
					break;

					//4 is bottom left
				case 4:
					messageContainer.messagePanel.pivot = new Vector2(0f, 0f);
					messageContainer.messagePanel.position = new Vector2(
						messageContainer.messageHighlighter.position.x,
						messageContainer.messageHighlighter.position.y + pivotShift);

					break;

				}

				break;
			case MessagingSystem.Message.Status.REMOVED:
				Debug.Log("REMOVING: "+toPost.msg);
				// Every pool entry whose id matches is deactivated. Idle containers keep stale
				// ids, but deactivating an inactive object has no effect.
				for (int i = 0; i < pooledMessageGOs.Count; i++) {
					if(pooledMessageGOs[i].GetComponent<MessageContainer>().id == toPost.id){
						pooledMessageGOs[i].SetActive(false);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Classifies a world position against the lines x = 0 and y = 0: 1 is upper left, 2 upper
	/// right, 3 lower right, 4 lower left, and 0 is returned for a point on either line.
	/// </summary>
	private int getQuadrant(Transform t){
		float yAxis = 0f;
		float xAxis = 0f;
		Debug.Log("yAxis: "+yAxis);
		Debug.Log("xAxis: "+xAxis);
		Debug.Log("t.transform.position.x: "+t.transform.position.x);
		Debug.Log("t.transform.position.y: "+t.transform.position.y);
		int quad  = 0;

		if(t.position.x < yAxis){
			if(t.position.y > xAxis){
				Debug.Log("q1");
				quad = 1;
			}
		}

		if(t.position.x > yAxis){
			if(t.position.y > xAxis){
				Debug.Log("q2");
				quad = 2;
			}
		}

		if(t.position.x > yAxis){
			if(t.position.y < xAxis){
				Debug.Log("q3");
				quad = 3;
			}
		}

		if(t.position.x < yAxis){
			if(t.position.y < xAxis){
				Debug.Log("q4");
				quad = 4;
			}
		}

		Debug.Log("quad: "+quad);
		return quad;

	}

	/// <summary>
	/// Reuses the first inactive entry. Otherwise it instantiates a new container, which is not
	/// parented yet, or returns null when growth is off.
	/// </summary>
	public GameObject GetPooledMessageObject(){
		for (int i = 0; i < pooledMessageGOs.Count; i++) {
			if (!pooledMessageGOs[i].activeInHierarchy){
				return pooledMessageGOs[i];
			}
		}

		if (poolWillGrow){
			GameObject messageContainerGO = Instantiate(_messageContainerPrefab);
			pooledMessageGOs.Add(messageContainerGO);
			return messageContainerGO;
		}

		return null;
	}

	/// <summary>
	/// Multiplies local scales up the parent chain, e.g. 2 under a parent of 0.5 gives 1.
	/// </summary>
	private Vector3 getWorldScale(GameObject go)
	{
		var parents = new List<GameObject>();

		GameObject parent = getParent(go);

		Vector3 scale = new Vector3(go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z);
		while (parent != null)
		{
			parents.Add(parent);
			parent = getParent(parent);
		}

		foreach (var gameObj in parents)
		{
			scale = new Vector3(scale.x * gameObj.transform.localScale.x, scale.y * gameObj.transform.localScale.y, scale.z * gameObj.transform.localScale.z);
		}

		return scale;
	}

	private GameObject getParent(GameObject go)
	{
		if (go == null || go.transform == null || go.transform.parent == null)
		{
			return null;
		}

		return go.transform.parent.gameObject;
	}

	/// <summary>
	/// Recurses upward and returns go itself when it has no parent.
	/// </summary>
	private GameObject getRootParent(GameObject go)
	{
		GameObject p = getParent(go);

		if (p != null)
		{
			return getRootParent(p);
		}

		return go;
	}

	/// <summary>
	/// Strips "#" and "0x" and then parses three two-digit hex pairs with full alpha, e.g.
	/// "#FF8000" gives (255,128,0). Fewer than six digits makes Substring throw.
	/// </summary>
	private Color hexToColor(string hex){
		hex = hex.Replace ("#", string.Empty).Replace("0x", string.Empty);
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}
}
