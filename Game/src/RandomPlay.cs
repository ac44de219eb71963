/*
 * Starts each animation state at a random time within its length, so copies play out of step.
 */
using UnityEngine;

public class RandomPlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach (AnimationState state in animation) {
			state.time = (int)(Random.value*100.0f) % state.length;
		}
		animation.Play();
	}

}
