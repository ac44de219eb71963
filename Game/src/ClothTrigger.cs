/*
 * When a ball-tagged collider enters, sets its sphere collider's radius to 4 half a second later.
 */
using UnityEngine;

public class ClothTrigger : MonoBehaviour {

	SphereCollider sc;
	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other) {

		if (other.tag == "ball") {
			sc = other.gameObject.rigidbody.GetComponent<SphereCollider>();

			Invoke("sphereSizeToNormal",0.5f);
		}

	}

	void sphereSizeToNormal() {
		if (sc!=null) {

			sc.radius = 4.0f;
		}
	}
}
