/*
 * Keeps the camera at a fixed pitch and height over the ball's position plus an offset, clamping
 * sideways travel and easing toward that goal. reset snaps to the bare offset and restores the
 * field of view.
 */
using UnityEngine;

public class CameraTop : MonoBehaviour {

	public Vector3 originalPosition;
	Vector3 position;

	public float default_angle = 45;

	Quaternion original_rotation;

	public GameObject ball;

	public float default_fov;

	public float damping = 6.0f;
	// Use this for initialization
	void Start () {
		original_rotation = Quaternion.Euler(default_angle,0,0);
	}
	
	// Update is called once per frame
	void Update () {
		position = originalPosition + ball.transform.position;
		
		position.y = originalPosition.y;
		
		
		// Keeps x within -500 to 500; with offset x 0 and ball x 700, the goal becomes 500.
		if (position.x < -500) {
			position.x = -500;
		} else if (position.x>500) {
			position.x = 500;
		}
		
		transform.position = Vector3.Slerp(transform.position,position, Time.deltaTime * damping);
		transform.rotation = original_rotation;
	}

	public void reset() {
		transform.position = originalPosition;
		transform.rotation = original_rotation;
		camera.fieldOfView = default_fov;
	}
}
