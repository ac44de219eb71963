using UnityEngine;
using System.Collections.Generic; //Needed for lists (element list and position list)
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : MonoBehaviour {
		//NOTE/p Extrainfo: This script was test in a canvas that had the Scale With Screen Size -> Match property set to Width.
		//This means these position values are relative to the width of the canvas, not the screen, since the screen has
		//no inherent width and height

		#region Inspector Variables
		//The following variables can be set through the inspector in the scrollRect object in your UI.

		[Tooltip("the container the screens or pages belong to")]
	public RectTransform ScreensContainer;

	public List<RectTransform> lElements;
	public List<float> _positions;
	private int Screens = 1;		//How many screens or pages are there within the content (steps)?

		[Tooltip("which screen or page to start on (starting at 1 for you designers)")]
		public int StartingScreen = 1;

	public bool OneByOne = true;
	public float OneByOne_TresholdOffset = 40f;

	#endregion

		#region private variables
		private ScrollRect _scroll_rect;
		Vector3 vAux = Vector3.zero;
		private RectTransform myRect;

	float _lerp_target = 0f;
	bool _lerp = false;
	int lastTargetIndex;
	bool firstSeconds = true;
	float firstDragPosition;
	
	#endregion




		#region MonoBehaviour Functions

	void Start () {
		}

		#endregion

		#region Public Functions
		
		//Function for switching the scene to display
		public void Init(){
			_scroll_rect =  gameObject.GetComponent<ScrollRect>();  //Get the scroll rect
		// Inertia is turned off so that no scroll momentum runs against the snap lerp after a drag
		// ends.
		_scroll_rect.inertia = false;							//Disable inertia of scrolling
			
		_lerp		= false;
		_positions	= new List<float>();	//Reset the positions list

		Screens =0;
		foreach (Transform screen in ScreensContainer) {
			if (screen.gameObject.activeInHierarchy == false)
				continue;

			Screens = Screens+1;
		}

		int index = 0;
		foreach (Transform screen in ScreensContainer) {
			
			if(screen.gameObject.activeInHierarchy == false) 
				continue;
			

			// Each position is found by setting the ScrollRect's normalized position and reading
			// back where that leaves the container. A single active screen sits at 0.
			_scroll_rect.horizontalNormalizedPosition = Screens > 1 ? index / ( (float)(Screens-1) ) : 0;

			//Ofc the add position is the position of the content container, and not the horizontalNormalizedPosition, which I thought it should be
			_positions.Add(ScreensContainer.localPosition.x);

			index++;
		}
			UpdateContent ();

		Invoke ("EndFirstSeconds",1.5f);
		}

		private void EndFirstSeconds(){
			firstSeconds = false;
		}
		//This function is for changing the # of screens you have
		public void UpdateContent(){
		// This returns early if Init has not yet found the ScrollRect, so calling it before Init
		// leaves lElements unset.
		if (_scroll_rect == null)
			return;
		lElements = new List<RectTransform> ();
		foreach (Transform child in ScreensContainer) 
		{
			
			if (child.gameObject.activeInHierarchy == false)
				continue;
			RectTransform rect = child.GetComponent<RectTransform> ();
			if(rect!=null)
			{
				lElements.Add (rect);
				}
		}

			// The start page is applied through the normalized position, so StartingScreen must be
			// 1-based and no larger than Screens.
			_scroll_rect.horizontalNormalizedPosition = Screens > 1 ? (StartingScreen-1) / ( (float)(Screens-1) ) : 0;
			lastTargetIndex = StartingScreen-1;
		}

		#endregion

	// Update is called once per frame
	void Update () {
	
		if (_lerp) {
			vAux	= ScreensContainer.localPosition;
			vAux.x	= Mathf.Lerp (ScreensContainer.localPosition.x, _lerp_target, 10 * Time.deltaTime);
			ScreensContainer.localPosition	= vAux;

			if (Mathf.Abs (ScreensContainer.localPosition.x - _lerp_target) < (0.001f))
			_lerp = false;
				}
		}

		#region UI Calls


	//This is the event trigger for the scroll rect to see when you have drag it, so it can get back on track
	public void DragEnd(BaseEventData basedata){

		if (lElements.Count > 0 && _positions.Count > 0) {

			float targetLocation = _positions [lastTargetIndex];
			// This also sets lastTargetIndex to the closest page, but only when OneByOne is off.
			_lerp_target = FindClosestFrom (ScreensContainer.localPosition.x);
				
			if (OneByOne == true) {
				//Estamos pasando el treshold para cambiar de pelicula
				float dragOffset = ScreensContainer.localPosition.x - firstDragPosition;

				// Page-by-page mode changes at most one page per drag, and only when the drag goes
				// past the threshold. A negative displacement moves to the next page.
				if (Mathf.Abs (dragOffset) > OneByOne_TresholdOffset) {
					if (dragOffset < 0) {
						ButtonArrowNext ();
					} else {
						ButtonArrowPrevious ();
					}
				}
			}

			// A release within 2 units of the current page is treated as a click and handled
			// through Onclick; the tapped page becomes the current page.
			if (Mathf.Abs (ScreensContainer.localPosition.x - targetLocation) < 2f) {
				Onclick (basedata);
				lastTargetIndex = _positions.IndexOf (_lerp_target);

			} else {
				_lerp = true;
			}
		}
	}

	public void OnDrag(){
		// Stopping the lerp lets the ScrollRect drag move the container without being pulled back.
		_lerp = false; // Kill lerp
	}
		
		//This is the event trigger for the scroll rect to see when you are draggin
	public void Onclick( BaseEventData basedata ){
			//Usamos esta clase para facilitar la lectura
			PointerEventData pointerData = (PointerEventData)basedata;

			//Posición del dedo relativa al centro de la pantalla
			float clickPoint = pointerData.position.x - Screen.width / 2;

            // This works out the container position that would centre the tapped point, measured
            // from the current page.
            clickPoint = _positions [lastTargetIndex] - clickPoint;
            
            float closest = FindClosestFrom (clickPoint);

			_lerp = true;
			_lerp_target = closest;
			// This records where the drag starts, so DragEnd can measure the displacement against
			// the threshold.
			firstDragPosition = ScreensContainer.localPosition.x;
		}

		//This functions will find the closest position to where the scrolling stopped and will move to this one.
		private float FindClosestFrom( float start ){
				//The float that will be the closest snap position and will then be returned 
				float closest = 0;
				float distance = Mathf.Infinity;
		int lastTargetIndexAux = 0;
		int j = 0;
				foreach (float i in _positions) {
						// Positions beyond the element count are ignored, so the chosen index
						// always has a matching element.
						if (Mathf.Abs (start - i) < distance && j < lElements.Count) {
								distance = Mathf.Abs (start - i);
				
								closest = i;
				lastTargetIndexAux = j;
						}
				j++;
				}
		if(!OneByOne)
			 lastTargetIndex = lastTargetIndexAux;
				
				return closest;
		}


		//This is a button to switch to the previous page/screen in your content
	public void ButtonArrowPrevious(){
		if (lastTargetIndex > 0) {
			lastTargetIndex = lastTargetIndex - 1;
		}

			if (lastTargetIndex >= lElements.Count)
			return;

		_lerp = true;
		_lerp_target = _positions[lastTargetIndex];
	}

		//This is a button to switch to the next page/screen in your content
		public void ButtonArrowNext(){
			if (lastTargetIndex < (lElements.Count-1)) {
			lastTargetIndex = lastTargetIndex + 1;
		}

			if(lastTargetIndex >= lElements.Count)
			return;

			_lerp = true;
			_lerp_target = _positions[lastTargetIndex];
		}
	#endregion
}
