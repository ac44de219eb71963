using UnityEngine;

/// <summary>
/// The controller of a GUI panel: CustomStart once, CustomUpdate each frame while the panel is
/// active, the panel's touches through OnClickListener, and the back key through goBack.
/// </summary>
public class BravinexGUIController : MonoBehaviour {

	void Start() {
		CustomStart();
	}

	void Update() {
		CustomUpdate();
	}

	public virtual void CustomStart() {
	}

	public virtual void CustomUpdate() {
	}

	public virtual void OnClickListener(string gameobj, string element, int index, int player) {
	}

	public virtual void goBack() {
	}
}
