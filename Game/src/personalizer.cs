/*
 * Dresses one player model once the match and this player's InfoPlayer data are ready. Start
 * caches the mesh renderer, the ball and the TextureGen instance, sets the fake shadow child to
 * the global setting and hides every hair mesh. Update then waits until GlobalData.bMatchLoaded is
 * set and info.isLoaded() returns true, and does its setup a single time. That setup enables one
 * hair mesh with a material chosen from the player data, builds the kit texture through TextureGen
 * and turns the outline on. Last, it raises loaded, which webVisualizer polls before it starts
 * playback; objects tagged "referee" skip all of this.
 */
using UnityEngine;
using System.Collections.Generic;


public class personalizer : MonoBehaviour {
	public Material[] hairMaterials;
	public GameObject[] hairObjects;
	
	public bool loaded;
	
	private Renderer meshRenderer;
	private Transform ballTr;
	private bool hasOutline;
	
	/// <summary>
	/// Index into hairObjects of the hair mesh that SetHair showed. setOutline reads it, so SetHair
	/// has to run first or the outline is applied to mesh 0.
	/// </summary>
	private int hairObject;
	
	private TextureGen texGen;
	
	/// <summary>
	/// Latch that keeps the setup in Update to the first frame on which every condition holds, so
	/// it never runs twice.
	/// </summary>
	private bool bOneTime;
	
	private InfoPlayer info;
	
	// Use this for initialization
	void Start () {
		loaded = false;
		bOneTime = false;
		
		info = gameObject.GetComponent<InfoPlayer>();
		
		meshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
		
		ballTr = GameObject.FindGameObjectWithTag("ball").transform;
		
		texGen = GameObject.Find("TextureGeneratorPrefab").GetComponent<TextureGen>();
		
		transform.FindChild("shadow_01").gameObject.SetActive(GlobalData.fakeShadowEnabled);
		
		
		foreach(GameObject go in hairObjects)
		{
			// Every hair mesh starts hidden; SetHair later shows exactly one of them.
			go.renderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!bOneTime)
		if(GlobalData.bMatchLoaded)
		if(info != null)
		if(info.isLoaded())	
		{
			bOneTime = true;
			
			// Referees keep their default look, and loaded stays false for them.
			if(gameObject.tag.Equals("referee"))
			{
				bOneTime = true;
				return;
			}
			
			// The hair string is used as the mesh index as it stands, while skin is one-based, so
			// skin "3" picks hairMaterials[2]. Both values go through int.Parse, which throws on
			// non-numeric text.
			SetHair(int.Parse(info.getPlayer().hair),int.Parse(info.getPlayer().skin) - 1);
			FillTexture();
			setOutline(true);
			loaded = true;
			return;
		}
	}
	
	private int calculateRandomHair()
	{
		return Random.Range(0,8);
	}
	
	private int calculateRandomHairMaterial()
	{
		return Random.Range(0,5);
	}
	
	
	private void SetHair(int meshNum, int materialNum)
	{
		hairObject = meshNum;
		// meshNum and materialNum must be valid indices into hairObjects and hairMaterials.
		hairObjects[meshNum].renderer.enabled = true;
		hairObjects[meshNum].renderer.material = hairMaterials[materialNum];
	}
	
	private void setOutline(bool value)
	{
		hasOutline = value;
		if(hasOutline)
		{
			// Reading Renderer.material gives this renderer its own material instance, so the
			// outline width and colour change only this player.
			meshRenderer.material.SetFloat("_Outline", 0.4f);
			hairObjects[hairObject].renderer.material.SetFloat("_Outline", 0.4f);
			
		    meshRenderer.material.SetColor("_OutlineColor", new Color(0.2f, 0.2f, 0.2f, 1f));
		    hairObjects[hairObject].renderer.material.SetColor("_OutlineColor", new Color(0.2f, 0.2f, 0.2f, 1f));
		}
		else 
		{
			meshRenderer.material.SetFloat("_Outline", 0f);
			hairObjects[hairObject].renderer.material.SetFloat("_Outline", 0f);
		}
	}
	
	private void FillTexture()
	{
		Dictionary<TextureGen.DICTIONARY_KEYS, string> dictionary = new Dictionary<TextureGen.DICTIONARY_KEYS, string>();
		
		dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_TYPE] = info.getTeam().type;
		dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_BASE_COLOR] = info.getTeam().color1;
		dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_OVERLAY_COLOR] = info.getTeam().color2;
		dictionary[TextureGen.DICTIONARY_KEYS.PANTS_COLOR] = info.getTeam().color3;
		
		dictionary[TextureGen.DICTIONARY_KEYS.NUMBER_COLOR] = "ffffff";
		
		dictionary[TextureGen.DICTIONARY_KEYS.NUMBER] = info.getPlayer().number;
		dictionary[TextureGen.DICTIONARY_KEYS.IS_GK] = gameObject.name == "gk" ? "1" : "0";
		
		// A goalkeeper kit overrides the team values set above with color2 throughout and uses
		// shirt type "0". The sleeve and line colours below apply to every player.
		if(gameObject.name == "gk")
		{
			dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_BASE_COLOR] = info.getTeam().color2;
			dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_OVERLAY_COLOR] = info.getTeam().color2;
			dictionary[TextureGen.DICTIONARY_KEYS.PANTS_COLOR] = info.getTeam().color2;
			dictionary[TextureGen.DICTIONARY_KEYS.SHIRT_TYPE] = "0";
		}
		
		dictionary[TextureGen.DICTIONARY_KEYS.GK_SLEEVE_COLOR] = info.getTeam().color2;
		dictionary[TextureGen.DICTIONARY_KEYS.LINES_LEG_COLOR] = info.getTeam().color1;
		dictionary[TextureGen.DICTIONARY_KEYS.LINES_NECK_COLOR] = info.getTeam().color2;
		
		dictionary[TextureGen.DICTIONARY_KEYS.SKIN_TYPE] = info.getPlayer().skin;
		
		// Integer Random.Range excludes its upper bound, so each texture build gives a beard with
		// odds of 1 in 6.
		dictionary[TextureGen.DICTIONARY_KEYS.IS_BEARD] = Random.Range(0,6) == 0 ? "1" : "0";
		dictionary[TextureGen.DICTIONARY_KEYS.BEARD_COLOR] = "333333";

		// The generated texture replaces the body material's main texture.
		meshRenderer.material.mainTexture = texGen.getLook(dictionary); 
	}
}
