using UnityEngine;

/// Anim update.
/// Sets the jump parameter from the fractional part of game time

[System.Serializable]
public class jumper : MonoBehaviour {
	
	public Animator anim;
	public virtual void Start()
	{
		anim = GetComponent<Animator>();
	}
	
	public virtual void Update()
	{
		// Fraction of the current second, cycling 0 to 1 once per second.
		float f = Time.time-Mathf.Floor(Time.time);
		anim.SetFloat("jump", f);
	}
}
