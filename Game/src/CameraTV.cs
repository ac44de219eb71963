/*
 * Pins the camera at a fixed position and turns it smoothly toward the ball every frame. reset
 * snaps back to that position and to the rotation captured in Awake. ball must be assigned.
 */
using UnityEngine;

public class CameraTV : MonoBehaviour {
	
	Vector3 offset;
	GameObject myCamera;
	public GameObject ball;
	Vector3 movement;
	Vector3 auxiliar;

	float lastSpeed;
	float speed;

	public Vector3 originalPosition;
	Quaternion original_rotation;

	float original_offset_z;
	float original_offset_x;

	float original_fov;
	
	Vector3 position;
	
	public float damping = 6.0f;
	
	
	void Awake()
	{
		original_rotation = transform.rotation;
		original_offset_z = offset.z;
		original_offset_x = offset.x;

	}

	public void reset() {
		transform.position = originalPosition;
		transform.rotation = original_rotation;
	}
	
	void Update ()
	{
        transform.position = originalPosition;

        Quaternion rotation = Quaternion.LookRotation(ball.transform.position - transform.position);
        // With damping 6 at 60 fps, the factor is 0.1, so each frame closes about a tenth of the
        // remaining turn.
        rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
        transform.rotation = rotation;
	}
}
