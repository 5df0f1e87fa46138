using UnityEngine;
using DG.Tweening;

public class RSDataItemHighlighter : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        pulse();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only starts when active at Start; the ping-pong tween loops at 110% of the scale it starts
    /// from.
    /// </summary>
    private void pulse()
    {
        if (this.gameObject.activeInHierarchy)
        {
            LeanTween.scale(this.gameObject, this.transform.localScale * 1.1f, 0.2f).setLoopPingPong();
        }
    }
}
