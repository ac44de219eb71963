/*
 * On Start, fetches the cloth component from clothObj and a webVisualizer from the Globals object,
 * disables the cloth and sets two flags.
 */
using UnityEngine;

public class PorteriaC : MonoBehaviour {

	public GameObject clothObj;
	InteractiveCloth interactive;
	bool saliendo;
	float saliendo_time;
	SphereCollider ballc;

	webVisualizer web;

	bool b_oneTime;

	// Use this for initialization
	void Start () {
		interactive=clothObj.GetComponent<InteractiveCloth>();

		web=GameObject.Find("Globals").GetComponent<webVisualizer>();

		interactive.enabled=false;
		saliendo=false;
		b_oneTime=true;
	}

}
