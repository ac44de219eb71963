/*
 * Slides a footer panel between its start offset and zero, carrying two sub-panels with it and
 * swapping which one is shown. A tab click flips isPanelOpen and sets inTransition; CustomUpdate
 * then moves all three elements 500 units per second until an end is reached. A delayed
 * repositionBlocker call moves the collider, and closeFooter starts the same slide from code.
 */
using UnityEngine;


public class GUIControllerFooter : BravinexGUIController {
	
	// ----------------
	// VARS
	// ----------------
	private bool inTransition;
	/// <summary>
	/// Starts true, so the first tab click takes the branch that slides toward zero.
	/// </summary>
	private bool isPanelOpen = true;
	/// <summary>
	/// Overwritten in CustomStart with the panel's layout offset; the -75 only holds until then.
	/// </summary>
	private int startingOffy = -75;
    public BravinexGUI GUI;
    public BravinexGUI GUIEarnings;
    public BravinexGUI GUINextMatch;
    public BoxCollider footerBlock;
    private Vector3 startFooterPos;
    
    /// <summary>
    /// Selects which sub-panel is shown: next match when true, earnings when false.
    /// </summary>
    private bool isNextMatchActive = true;
    // ----------------
	// FUNCTIONS
	// ----------------
	public GUIControllerFooter() {}
	
	override public void CustomStart(){
        startFooterPos = footerBlock.transform.position;
		startingOffy = GUI.FindElement("bg_panel_match").offy;
		GUI.FindElement("arrow_up").setTexture(2);
	}
	

	override public void CustomUpdate(){

		if(inTransition){
			if(!isPanelOpen ){
				// The cast truncates toward zero, so at 60 frames per second -75 plus a step of
				// about 8.33 becomes -66.
				GUI.FindElement("bg_panel_match").offy = (int)(GUI.FindElement("bg_panel_match").offy + 500f * Time.deltaTime);
                // Sub-panels read the already moved main offset and add one more step, so they
                // lead it by a step.
                GUINextMatch.FindElement("bg").offy = (int)(GUI.FindElement("bg_panel_match").offy + 500f * Time.deltaTime);
                GUIEarnings.FindElement("bg").offy = (int)(GUI.FindElement("bg_panel_match").offy + 500f * Time.deltaTime);
				GUI.Recalculate();
                GUINextMatch.Recalculate();
                GUIEarnings.Recalculate();
				// The active sub-panel appears once the main panel is 10 units past its start,
				// before the slide ends.
				if(GUI.FindElement("bg_panel_match").offy >= startingOffy + 10){
                    if (isNextMatchActive)
                        GUINextMatch.gameObject.SetActive(true);
                    else
                        GUIEarnings.gameObject.SetActive(true);
				}

				// Clamps overshoot to exactly zero so all three elements end level, then stops the
				// slide.
				if(GUI.FindElement("bg_panel_match").offy >= 0){
					GUI.FindElement("bg_panel_match").offy = 0;
					GUINextMatch.FindElement("bg").offy = 0;
                    GUIEarnings.FindElement("bg").offy = 0;
					GUI.FindElement("arrow_up").setTexture(1);
                    GUINextMatch.Recalculate();
                    GUIEarnings.Recalculate();
                    GUI.Recalculate();
					inTransition = false;
				}
			}
			else{
                GUI.FindElement("bg_panel_match").offy = (int)(GUI.FindElement("bg_panel_match").offy - 500f * Time.deltaTime);
                GUINextMatch.FindElement("bg").offy = (int)(GUI.FindElement("bg_panel_match").offy - 500f * Time.deltaTime);
                GUIEarnings.FindElement("bg").offy = (int)(GUI.FindElement("bg_panel_match").offy - 500f * Time.deltaTime);
				GUI.Recalculate();
                GUINextMatch.Recalculate();
                GUIEarnings.Recalculate();
				// Both sub-panels hide within 10 units of the start, whichever was active.
				if(GUI.FindElement("bg_panel_match").offy <= startingOffy + 10){
					GUIEarnings.gameObject.SetActive(false);
                    GUINextMatch.gameObject.SetActive(false);
				}

				if(GUI.FindElement("bg_panel_match").offy <= startingOffy){
					GUI.FindElement("bg_panel_match").offy = startingOffy;
                    GUINextMatch.FindElement("bg").offy = startingOffy;
                    GUIEarnings.FindElement("bg").offy = startingOffy;
					GUI.FindElement("arrow_up").setTexture(2);
                    GUINextMatch.Recalculate();
                    GUIEarnings.Recalculate();
                    GUI.Recalculate();
                    inTransition = false;
				}
			}
		}
	}

	override public void OnClickListener(string gameobj, string element, int index, int player){

		if(gameobj == "load"){

		}
		else if(element == "pestanya"){
            inTransition = true;
			isPanelOpen = !isPanelOpen;
            // The collider moves a quarter second after the slide begins rather than along with
            // it.
            base.Invoke("repositionBlocker", 0.25f);
		}
        else if (element == "btn_left" || element == "btn_right")
        {
            isNextMatchActive = !isNextMatchActive;
            if (isNextMatchActive)
            {
                GUIEarnings.gameObject.SetActive(false);
                GUINextMatch.gameObject.SetActive(true);
            }
            else
            {
                GUINextMatch.gameObject.SetActive(false);
                GUIEarnings.gameObject.SetActive(true);
            }
        }
		
	}
    /// <summary>
    /// Places the collider at its captured height when isPanelOpen is true, 75 units higher
    /// otherwise; x and z keep their current values.
    /// </summary>
    private void repositionBlocker()
    {
        Vector3 pos;
        if (isPanelOpen)
        {
            pos = new Vector3(footerBlock.transform.position.x, startFooterPos.y , footerBlock.transform.position.z);
        }
        else
        {
            pos = new Vector3(footerBlock.transform.position.x, startFooterPos.y + 75, footerBlock.transform.position.z);
        }
        footerBlock.transform.position = pos;
    }
    /// <summary>
    /// Only acts when isPanelOpen is false, so CustomUpdate slides back to startingOffy and hides
    /// the sub-panels; a second call does nothing.
    /// </summary>
    public void closeFooter() {
        if (!isPanelOpen)
        {
            inTransition = true;
            isPanelOpen = !isPanelOpen;
            base.Invoke("repositionBlocker", 0.25f);
        }
    }
	override public void goBack(){
	}
	
}
