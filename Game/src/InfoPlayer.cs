/*
 * Draws a player's name and energy bar over their 3D position during a match. Update waits until
 * the match data is loaded, then binds this object once to a team and to a player found by lineup.
 * OnGUI projects a point above the player into screen space each frame and draws the label and the
 * clipped bar there. setEnergy and checkName let other code update the bar and the name
 * afterwards.
 */
using UnityEngine;

public class InfoPlayer : MonoBehaviour {
	// Player Name variables
	private int iYOffset = -20;
	Camera cam;
	Camera cam_intro;
	string myName = string.Empty;
	float nameWidth = 400.0f;
	float nameHeight = 50.0f;
	Rect rName;
	float maxPercent = 120.0f;
	float minPercent = 70.0f;
	float minDist = 200.0f;
	float maxDist = 1000.0f;
	int iXOffset = 0;

	//Player Bar variables
	Rect rectS1;
	Rect rectS2;
	Rect rBar;
	float barWidth = 100.0f;
	float barHeight = 10.0f;
	float sliderValue = 1.0f;
	Texture2D texSliderBackground;
	Texture2D texSliderBackground2;

	private bool loaded = false;
	
	private InputData.CDTeam myTeam;
	private InputData.CDPlayer myPlayer;
	
	GUIStyle gs;
	void Start () {
		float fontSize = 10.0f;
		gs = new GUIStyle();
		gs.wordWrap = true;
		// The font scales with screen width against an 800 px reference. For example, 10 × 1.8 ×
		// (1600/800) gives 36.
		gs.fontSize = (int)Mathf.Round(fontSize * 1.8f * (Screen.width / 800.0f));
		rName = new Rect(0, 0, nameWidth, nameHeight);
		rBar = new Rect(0, 0, barWidth, barHeight);

		cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		cam_intro = GameObject.Find("Camera_intro_01").GetComponent<Camera>();
		rectS1 = new Rect(0,0,0,0);
		rectS2 = new Rect(0,0,0,0);
		
		texSliderBackground = (Texture2D)Resources.Load("Match GUI/images/slider_bkg");
		texSliderBackground2 = (Texture2D)Resources.Load("Match GUI/images/slider_fill");
		
		sliderValue = 1.0f;
	}
	
	void Update ()
	{
		// The loaded flag makes this binding run only once, on the first frame after the match
		// data is ready.
		if (GlobalData.bMatchLoaded && !loaded)
		{
			// The home side is the team not flagged as visitor, whichever array slot it occupies.
			InputData.CDTeam local = (InputData.match.teams[0].visitor)? InputData.match.teams[1] : InputData.match.teams[0];
			InputData.CDTeam away = (InputData.match.teams[0].visitor)? InputData.match.teams[0] : InputData.match.teams[1];
			
			if (this.transform.parent.gameObject.name == "team0")
			{
				myTeam = local;
				if (this.gameObject.name.Contains("player")) 
				{
					// A name such as "player 3" gives lineup "4". The second word is parsed, so a
					// name without a numeric second word throws here.
					string[] nameParts = this.gameObject.name.Split(' ');
					int i = int.Parse(nameParts[1]) + 1;
					fillInformation(local.players, i.ToString());
				}
				else
				{
					fillInformation(local.players, "1");
				}
			}
			else
			{
				myTeam = away;
				if (this.gameObject.name.Contains("player")) 
				{
					string[] nameParts = this.gameObject.name.Split(' ');
					int i = int.Parse(nameParts[1])+1;
					fillInformation(away.players, i.ToString());
				}
				else
				{
					fillInformation(away.players, "1");
				}
			}
			loaded=true;
		}
	}

	/// <summary>
	/// Takes the first player whose lineup string matches. If none matches, myPlayer stays null and
	/// myName stays empty.
	/// </summary>
	void fillInformation(InputData.CDPlayer[] players, string lineup)
	{
		foreach (InputData.CDPlayer pla in players) 
		{
			if(pla.lineup ==  lineup)
			{
				myPlayer = pla;
				myName = GuiStaticFunctions.fixEncoding(pla.name);
				break;
			}
		}
	}
	public InputData.CDPlayer getPlayer(){return myPlayer;}
	public InputData.CDTeam getTeam(){return myTeam;}

	/// <summary>
	/// Takes a percentage, for example 45 becomes 0.45. Values outside 0–100 are clamped only at
	/// draw time.
	/// </summary>
	public void setEnergy(int percent)
	{
		sliderValue = percent/100.0f;
	}

	public void checkName(string newName)
	{
		if(myName != newName)
		{
			myName = GuiStaticFunctions.fixEncoding(newName);
		}
	}
	
	private void OnGUI() 
	{
		// Nothing is drawn while the intro camera is active.
		if (GlobalData.infoGUIEnabled && !cam_intro.enabled)
		{
			int fontSize = positionInTop();
			GuiStaticFunctions.default_color = Color.white;
			GuiStaticFunctions.showLabel(rName.x, rName.y, rName.width, rName.height, 20, myName, false, gs);
			

			rectS1.x = rBar.x;
			rectS1.y = rBar.y;
			// The group is only as wide as the filled fraction, so the full-width fill texture is
			// clipped. For example, a 100 px bar at 0.45 shows 45 px of fill.
			rectS1.width = rBar.width * Mathf.Clamp01(sliderValue);
			rectS1.height = rBar.height;
			
			rectS2.x = 0;
			rectS2.y = 0;
			rectS2.width = rBar.width;
			rectS2.height = rBar.height;
			
			GUI.DrawTexture(rBar, texSliderBackground);
			GUI.BeginGroup(rectS1);
			GUI.DrawTexture(rectS2, texSliderBackground2);
			GUI.EndGroup();
		}
	}

	int positionInTop()
	{
		// Projects a point 36 units along the player's up axis. GUI y grows downward, so pos.y is
		// flipped against Screen.height below.
		Vector3 pos = cam.WorldToScreenPoint(transform.position + transform.up * 36);

		float percent = 100;

		// At a 1510×944 screen the bar is 100×10 px, and it scales proportionally on other
		// screens.
		barWidth = 100 * Screen.width / 1510.0f;
		barHeight = 10 * Screen.height / 944.0f;
		rBar.width = barWidth;
		rBar.height = barHeight;

		rBar.x = Mathf.FloorToInt(pos.x) - barWidth/2 + iXOffset * Screen.width / 1510;
		rBar.y = Mathf.FloorToInt(Screen.height - pos.y) + iYOffset * Screen.height / 944;
		
		int fontSize = Mathf.FloorToInt((percent/100) * (Screen.height/944.0f)*24);
		
		rName.x = Mathf.FloorToInt(pos.x) - nameWidth/2 + iXOffset * Screen.width / 1510;
		// The name box sits above the bar by its own height plus a 15 px gap, scaled to the screen
		// height.
		rName.y = rBar.y - nameHeight - (15 * Screen.height / 944.0f);

		return fontSize;
	}
	
	public bool isLoaded(){return loaded;}

}
