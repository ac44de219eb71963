using UnityEngine;

/// <summary>
/// A pointer of the tutorial: while it plays, the element of gui it names is shown and bobs up and
/// down; Stop hides it again.
/// </summary>
public class BravinexGUIAnimation : MonoBehaviour {

	public BravinexGUI gui;
	public string element;
	public float amplitude = 10f;
	bool playing;
	float started;
	int baseOffy;

	BravinexGUI.GUIObject Target() {
		return gui == null ? null : gui.FindElement(element);
	}

	public void PlayAnimation() {
		BravinexGUI.GUIObject o = Target();
		if (o == null) return;
		if (!playing) baseOffy = o.offy;
		playing = true;
		started = Time.time;
		o.visible = true;
	}

	public void Stop() {
		BravinexGUI.GUIObject o = Target();
		if (playing && o != null) {
			o.offy = baseOffy;
			o.visible = false;
		}
		playing = false;
	}

	void Update() {
		BravinexGUI.GUIObject o = Target();
		if (playing && o != null) {
			o.offy = baseOffy + (int)(Mathf.Sin((Time.time - started) * 6f) * amplitude);
		}
	}
}
