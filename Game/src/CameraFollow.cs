/*
 * Each frame after movement, places the camera a fixed distance behind the target's yaw, eases its
 * yaw and height toward the target's, then aims at the target. Nothing happens while target is
 * unset.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	
	public float distance = 400f;
	public float height = 100f;
	public float heightDamping = 1;
	public float rotationDamping = 0.4f;
	
	public Transform target;
	
	void LateUpdate () {
		if(! target)
			return;
		
		var wantedRotationAngle = target.eulerAngles.y;
		var wantedHeight = target.position.y + height;
		var currentRotationAngle = transform.eulerAngles.y;
		var currentHeight = transform.position.y;
		
		
		// The factor scales with frame time: rotationDamping 0.4 at 60 fps closes about 0.7% of
		// the remaining angle per frame.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping* Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping* Time.deltaTime);
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		
		Vector3 vect = transform.position; 
		vect.y = currentHeight;
		transform.position = vect;
		transform.LookAt (target);
		
	}
}
