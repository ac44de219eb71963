/*
 * Turns on the linked cloth simulation while the collider named "ball" is inside this trigger, and
 * enlarges that sphere collider meanwhile; six seconds after it leaves, the radius goes back to
 * 6.1 and the cloth is turned off.
 */
using UnityEngine;

[System.Serializable]
public class Porteria : MonoBehaviour {
	
	public GameObject clothObj;
	
	private InteractiveCloth interactive;
	
	private bool saliendo=false;
	
	private float saliendo_time;
	
	private SphereCollider ballc;
	
	// Use this for initialization
	public virtual void Start () {
	
		interactive=clothObj.GetComponent<InteractiveCloth>();
		
		interactive.enabled=false;
		saliendo=false;
	}
	
	public virtual void Update () {
		if(saliendo)
		{
			if(Time.time-saliendo_time>6)
			{
				saliendo=false;
				ballc.radius=6.1F;
				interactive.enabled=false;	
			}
		}
	}	
	
	public virtual void OnTriggerEnter (Collider other) {
		
		if(other.name == "ball")
		{
			ballc=(SphereCollider)other;
			// Re-entry cancels any exit timeout still pending.
			saliendo=false;
			
			ballc.radius=20.0F;
			interactive.enabled=true;
		}
		
	}
	
	public virtual void OnTriggerExit (Collider other) {
		if(other.name == "ball")
		{
			ballc=(SphereCollider)other;
			
			saliendo=true;
			saliendo_time=Time.time;
		}
	}
}
