using UnityEngine;

public class BinThreshold : MonoBehaviour
{
    [SerializeField] private StatlingGrabber _statlingGrabber;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// This runs on every physics step during overlap, and one Statling with canTriggerThreshold
    /// set clears every statling.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.CompareTag("Statling"))
        {
            Statling thisStatling = coll.gameObject.GetComponent<Statling>();
            if (thisStatling.canTriggerThreshold)
            {
                _statlingGrabber.destroyAllStatlings();
            }
        }
    }
}
