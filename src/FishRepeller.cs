using UnityEngine;

public class FishRepeller : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  void OnCollisionEnter2D(Collision2D coll){
    if (coll.gameObject.tag == "Fish") {
      // Impulse points from the contact point to the fish's centre, three times that distance,
      // pushing it away.
      Vector3 dist = coll.gameObject.transform.position - (Vector3)coll.contacts[0].point; 
      coll.gameObject.GetComponent<Rigidbody2D>().AddForce(dist*3f, ForceMode2D.Impulse);
      print("Contacts: " + coll.contacts[0].point);
    }
  }

}
