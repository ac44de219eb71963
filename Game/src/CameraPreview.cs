/*
 * Runs an opening fly-around that circles the camera on an ellipse, looking at a point sunk below
 * the origin, until eight real seconds pass or the screen is touched. Meanwhile the audio fades
 * out from second five to second ten. Ellipse size and height scale with GlobalData.max_grada.
 */
using UnityEngine;

public class CameraPreview : MonoBehaviour {

	float timeNow;
	Vector3 center;

	public float radius_x = 1200f;
	public float radius_z = 1800f;
	public float speed = 0.3f;

	public float min_height = 1100f;
	public float height_grada = 200f;

	// Use this for initialization
	void Start () {
		transform.gameObject.SetActiveRecursively(true);
		animation.Play();
		timeNow = Time.realtimeSinceStartup;
		center = Vector3.zero;
		center.y = -GlobalData.max_grada*height_grada;
	}
	
	// Update is called once per frame
	void Update () {
		if (audio.volume>0 && Time.realtimeSinceStartup - timeNow>5) {
			
			float progress = Time.realtimeSinceStartup-timeNow - 5;
			// Volume falls linearly to zero over five seconds; at 7.5 s, progress is 2.5 and
			// volume is 0.5.
			audio.volume = 1-(progress/5);
			
			if (audio.volume<0) {
				audio.volume = 0;
			}
		}
		
		if(!camera.enabled)
			return;
		
		if(Input.touchCount>0) {
			camera.enabled = false;
			animation.Stop();
			return;
		}
		
		// With max_grada 3 the radii are 1200 and 1800, and each step below 3 shrinks them by 300
		// and 400.
		transform.position = new Vector3(Mathf.Cos(Time.time*speed)*(radius_x-(3-GlobalData.max_grada)*300),min_height+GlobalData.max_grada*height_grada,Mathf.Sin(Time.time*speed)*(radius_z-(3-GlobalData.max_grada)*400 ) );
		transform.LookAt(center);
		
		if (Time.realtimeSinceStartup - timeNow>8) {
			camera.enabled = false;
			animation.Stop();
		}
	}
}
