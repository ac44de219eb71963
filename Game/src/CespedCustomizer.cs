using UnityEngine;

public class CespedCustomizer : MonoBehaviour {

	public Texture[] textures;
	public Texture[] textures_lines;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setCespedLevel(int level) {
		// Level is 1-based; out-of-range values pick the nearest texture, so textures_lines needs
		// at least as many entries.
		level = Mathf.Clamp (level,1,textures.Length);

		renderer.materials[0].mainTexture = textures[level-1];
		renderer.materials[1].mainTexture = textures_lines[level-1];
	}
}
