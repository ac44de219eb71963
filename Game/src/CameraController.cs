/*
 * Switches the camera between three exclusive modes by enabling exactly one of the TV, follow and
 * top components on this object. Every switch first restores a 25 degree field of view and the
 * near clip plane read in Start, so Start must run before any switch.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public enum TYPE { TV=0, FOLLOW, TOP};

	CameraTV cTV;
	CameraFollow cFol;
	CameraTop cTop;

	float default_clipping; 

	TYPE type;

	// Use this for initialization
	void Start () {
		default_clipping = camera.nearClipPlane;

		cFol = GetComponent<CameraFollow>();
		cTV = GetComponent<CameraTV>();
		cTop = GetComponent<CameraTop>();

		setCameraType(TYPE.TOP);
	}

	public void setCameraType(TYPE newType) {
		camera.fieldOfView = 25;
		camera.nearClipPlane = default_clipping;

		type = newType;
		switch(type) {
			case TYPE.TV: 
				camera.fieldOfView = 45;
				cTV.enabled = true;
				cFol.enabled = false;
				cTop.enabled = false;
				cTV.reset();
				break;
			case TYPE.FOLLOW: 
				cTV.enabled = false;
				cFol.enabled = true;
				cTop.enabled = false;
				camera.nearClipPlane = 50f;
				break;
			case TYPE.TOP: 
				cTV.enabled = false;
				cFol.enabled = false;
				cTop.enabled = true;
				cTop.reset();
				break;
		}
	}

	public void swapCameraType() {
		int typeIndex = (int) type;
		typeIndex++;
		// Wraps 2 back to 0, so the cycle is TV, FOLLOW, TOP, TV; for example, TOP is 2,
		// increments to 3 and becomes 0.
		if (typeIndex>2) {
			typeIndex = 0;
		}
		
		TYPE newType = (TYPE) typeIndex;
		setCameraType(newType);
	}
	
	public TYPE getCameraType() {
		return type;
	}

}
