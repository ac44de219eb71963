/*
 * Keeps this object under the ball on x and z, and shrinks it as the ball's y rises.
 */
using UnityEngine;

[System.Serializable]
public class ShadowFollow : MonoBehaviour {
	
	public GameObject ball;
	
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		transform.position = new Vector3(ball.transform.position.x, transform.position.y, transform.position.z);
		transform.position = new Vector3(transform.position.x, transform.position.y, ball.transform.position.z);
		
		// Example: ball y 20 gives f 0.5 and scale 0.07; y 36 or more clamps f to 0.1.
		float f = (40.0F-ball.transform.position.y)/40.0F;
		
		if(f<0.1f)f=0.1F;
		if(f>0.8f)f=0.8F;
		
		transform.localScale=Vector3.one*f*0.14F;
	}
}
