/*
 * Loops a clip on the legacy Animation component, the selection-screen clip when present and idle
 * otherwise, and each frame copies ballRoot's position and rotation onto ball so it follows that
 * transform.
 */
using UnityEngine;

public class AnimationControllerSimple : MonoBehaviour {

    public Transform	ballRoot;
    public GameObject	ball;

	// Use this for initialization
	void Start () {
        // Clips default to playing once; only the chosen clip loops.
        animation.wrapMode = WrapMode.Once;
        if(animation["selectionScreen01"] != null) {
            animation["selectionScreen01"].wrapMode = WrapMode.Loop;
            animation["selectionScreen01"].layer = -1;
            animation.CrossFade("selectionScreen01");
        }
        else {
            animation["idle"].wrapMode = WrapMode.Loop;
            animation["idle"].layer = -1;
            animation.CrossFade("idle");
        }
    }
	
    public void Update() {
        if(ball != null) {
            ball.transform.position = ballRoot.position;
            ball.transform.rotation = ballRoot.rotation;
        }
    }
}
