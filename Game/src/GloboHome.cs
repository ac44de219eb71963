/*
 * Bobs an object up and down around its starting height, and holds it still while a construction
 * marker or the money icon is shown. `Start` looks up the child objects by name and records the
 * base height.
 */
using UnityEngine;

public class GloboHome : MonoBehaviour {

	private bool goingUp;
	public float amplitud = 10;
	public float speed = 20;
	private float initY;
	private Vector3 tempPos;
	
	public GameObject num_mis;
	public GameObject icon;
	
	// construction times
	public GameObject construction;
	public GameObject time;
	public TextMesh timeText;
	
	private float updateSecondFrames = 0f;
	private bool isConstructing = false;

	// Use this for initialization
	void Start () {
		initY = transform.position.y;
		icon = transform.FindChild("icon").gameObject;
		num_mis = transform.FindChild("num_mis").gameObject;
		construction = transform.FindChild("construct").gameObject;
		time = transform.FindChild("construct_time").gameObject;
		timeText = time.GetComponent<TextMesh>();
		timeText.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
		// Moves at speed per second and turns around only after passing initY ± amplitud, so the
		// object can overshoot by one frame's step.
		if(!isConstructing) {
			tempPos = transform.position;
			if(goingUp) {
				tempPos.y += speed*Time.deltaTime;
				if(initY+amplitud <= tempPos.y) {
					goingUp = false;
				}
			} else {
				tempPos.y -= speed*Time.deltaTime;
				if(initY-amplitud >= tempPos.y) {
					goingUp = true;
				}			
			}
			transform.position = tempPos;
		}
	}
	
	public void showConstruction(){
		construction.SetActive(true);
		time.SetActive(true);
		isConstructing = true;
	}
	
	public void hideConstruction() {
		construction.SetActive(false);
		
		time.SetActive(false);
		isConstructing = false;
		// Puts the object back at its base height, since `showConstruction` froze it wherever the
		// bob had reached.
		tempPos = transform.position;
		tempPos.y = initY;
		transform.position = tempPos;
		icon.renderer.material.mainTexture = (Texture2D)Resources.Load("newGUI/balon");
	}

	/// <summary>
	/// Swaps the texture through a property block on the first child `SpriteRenderer` rather than
	/// on the icon's material, and lets the bobbing resume.
	/// </summary>
	public void showMoney() {
		SpriteRenderer[] comp = icon.GetComponentsInChildren<SpriteRenderer>();
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		block.AddTexture("_MainTex", (Texture2D)Resources.Load("newGUI/money"));
		comp[0].SetPropertyBlock(block);
		
		isConstructing = false;
	}

	public void hideMoney() {
		icon.renderer.material.mainTexture = (Texture2D)Resources.Load("newGUI/balon");
		isConstructing = false;
	}

	public void setMissatges(string txt) {
		TextMesh txtM = (TextMesh)num_mis.GetComponent(typeof(TextMesh));
		txtM.text = txt;
	}
}
