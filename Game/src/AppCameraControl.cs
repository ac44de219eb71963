/*
 * Lets the user pan an orthographic camera sideways over the "fondo" background by dragging, with
 * the camera x kept inside bounds derived from the visible area. A short press without drag on a
 * "zona" collider opens that building after a small delay. The Z and X keys zoom and resize the
 * header and footer colliders. Arrows appear for alert balloons that are off screen. Setup, called
 * from App.Awake, must run before Update, because it assigns camTrans, fondo and the vertical
 * limits used by the bounds.
 */
using System;
using UnityEngine;

public class AppCameraControl : MonoBehaviour {
	public const int MIN_ZOOM = 125;
	/// <summary>
	/// Orthographic size change per second while a zoom key is held.
	/// </summary>
	private float zoomSpeed = 80;
 
	private Vector3 dragInit = Vector3.zero;
	private Vector3 dragChange = Vector3.zero;
	private Vector3 cameraInit = Vector3.zero;
	public Vector3 cameraDest = Vector3.zero;
	private Vector3 cameraMove = Vector3.zero;
	
	
	private Camera myCamera;
	private GameObject fondo;
	private Vector3 maxV;
	private Vector3 minV;
	
	private float maxCameraY;
	private float minCameraY;
	
	/// <summary>
	/// Half the slack between the background width or height and the visible area; the camera x is
	/// clamped to plus or minus its x.
	/// </summary>
	private Vector3 cameraCorralito;
	
	private bool maxZoomReached = false;
	public bool readyToClick = true;
	private Vector2 alertRightmargin = Vector2.zero;
	private Vector2 alertLeftmargin = Vector2.zero;

	public BoxCollider colliderHeader;
	public BoxCollider colliderFooter;

	public Main mainController;
	
	private bool dragged = false;
	private GameObject edificiHit;
	private Transform camTrans;

	public bool blockedMovement;

	public void Setup () {
		camTrans = transform;

		cameraCorralito = Vector3.zero;
		maxV = Vector3.zero;
		minV = Vector3.zero;

		myCamera = camTrans.GetComponent<Camera> ();
		fondo = GameObject.Find ("fondo");
		
		// The usable vertical strip runs from the header bottom to the menu top, in screen pixels.
		maxCameraY = Screen.height - mainController.guiMenu.FindElement("bg_border_menu").getRect().height + 5f;
		minCameraY = mainController.guiHeader.FindElement("bg").getRect().height - 50f;
		
		recalculateScreenBounds();

	}

	void Update () {
		if(Input.GetKey(KeyCode.Q)){
			App.screen.showGUI(GUIS.GUI_HOME);
		}
		
		if(Input.GetKey(KeyCode.Z)){
			zoomIn();
		}else if(Input.GetKey(KeyCode.X)){
			zoomOut();
		}
		if(Input.GetMouseButtonDown (0)){

			if(App.screen.actualScreen == GUIS.GUI_WEBVIEW && App.webview == null){
				App.screen.showGUI(GUIS.GUI_HOME);
			}

			// A non-zero dragInit marks a drag in progress, so a press exactly at screen origin is
			// not tracked as a drag.
			dragInit = Input.mousePosition;
			cameraInit = camTrans.position;
			dragged = false;
		}
		if(Input.GetMouseButtonUp (0) && !App.chat.IsChatOpen){
			dragInit = Vector3.zero;

			// A release counts as a tap only if the pointer never moved more than 5 px
			// horizontally.
			if(!dragged){
				if(readyToClick && App.screen.actualScreen == GUIS.GUI_NEW_HOME){
					RaycastHit hit;
					// Uses the mouse position, which Unity also sets from the first touch.
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.name.StartsWith("zona")) {
						edificiHit = hit.collider.gameObject;

						//We are sure about this code so obviate compilation warning
						#pragma warning disable
						Edifici currEdificio = edificiHit.GetComponent<Edifici>();
						if(App.sbt != null && currEdificio != null){
							// A building opens only if it is built or its requirement is met, and
							// only after the post-tutorial flag is set.
							if(currEdificio.nivel > 0 || App.sbt.requisitos[currEdificio.tipo]){
								if(App.tutorialPostfinished){
									// The delay runs abreEdificio on a later frame using the
									// stored edificiHit.
									Invoke("abreEdificio",0.15f);
								}
							}
						}
						#pragma warning restore
					}
				}
			}else{
				// After a drag the target is pushed 20% further in the direction of travel, e.g.
				// dest 100 and camera 80 becomes 104.
				if(Mathf.Abs(cameraDest.x-camTrans.position.x) > 1f){
					cameraDest.x+=(cameraDest.x-camTrans.position.x)*0.2f;
				}
				dragged = false;
			}
		}else if(Input.GetMouseButtonUp (0) && App.chat.IsChatOpen){
			dragInit = Vector3.zero;
			// Marks the release as a drag, so no building is opened while the chat is open.
			dragged = true;
		}
		if(dragInit!=Vector3.zero){
			dragChange = Input.mousePosition - dragInit;
			// The pixel delta is subtracted directly from the start position, so the scene follows
			// the finger.
			cameraDest = cameraInit-dragChange;
			if(Mathf.Abs(dragChange.x)>5f){
				dragged = true;	
			}
		}
		if(!blockedMovement) {

			if(Mathf.Abs(cameraDest.x-camTrans.position.x) > 0.01f){
				cameraMove = camTrans.position;
				// Each frame the camera covers 5 × deltaTime of the gap on x only; at 30 fps that
				// is about one sixth. Clamping and the arrow check run only while it moves.
				cameraMove.x-=(cameraMove.x-cameraDest.x)*Time.deltaTime*5f;
				camTrans.position = cameraMove;
				limitCameraPosition();
				decideScreenAlertHelper();
			}
		}
	}

	void abreUrlMarca(){
		if(App.screen.actualScreen == GUIS.GUI_HOME){
			
			Application.OpenURL ("http://www.marca.com");
			
		}
	}
	
	void abreEdificio(){
		Edifici currEdificio = edificiHit.GetComponent<Edifici>();
		if(currEdificio != null){    
			mainController.createEdificio(currEdificio);
		}
	}

	public void missioCompletada(){
		Slog.Log ("Missio Completada !");
		App.screen.closePopups ();
	}
	public void acceptaPopup(){
		Slog.Log ("Popup acceptat !");
		App.screen.closePopups ();
	}
	public void cancelaPopup(){
		Slog.Log ("Popup cancelat !");
		App.screen.closePopups ();
	}

	//Permitir o no permitir clicks en la camera
	public void setReadyClick(bool isReady){
		readyToClick = isReady;
	}
	
	public bool isReadyToClick(){
		return readyToClick;
	}

	void allowCameraClick(){
		setReadyClick(true);
	}


	public void zoomIn(){
		// Shrinks the view until size 125; the header and footer colliders are rescaled by fixed
		// factors of the same step, then the bounds are recomputed.
		if(camera.orthographicSize > MIN_ZOOM){
			camera.orthographicSize -= zoomSpeed * Time.deltaTime;
			Vector3 scHeader = new Vector3 (colliderHeader.transform.localScale.x , colliderHeader.transform.localScale.y + 1.6f*(zoomSpeed*Time.deltaTime) , colliderHeader.transform.localScale.z);
			colliderHeader.transform.localScale = scHeader;

			Vector3 scFoot = new Vector3 (colliderFooter.transform.localScale.x - 2f*(zoomSpeed*Time.deltaTime) , colliderFooter.transform.localScale.y + 1.7f*(zoomSpeed*Time.deltaTime) , colliderFooter.transform.localScale.z);
			colliderFooter.transform.localScale = scFoot;

			recalculateScreenBounds();
		}
	}

	public void zoomOut(){
		// Zooming out stops once recalculateScreenBounds finds the view larger than the
		// background.
		if(!maxZoomReached){
			camera.orthographicSize += zoomSpeed * Time.deltaTime;
			Vector3 scHeader = new Vector3 (colliderHeader.transform.localScale.x , colliderHeader.transform.localScale.y - 1.6f*(zoomSpeed*Time.deltaTime) , colliderHeader.transform.localScale.z);
			colliderHeader.transform.localScale = scHeader;
			
			Vector3 scFoot = new Vector3 ( colliderFooter.transform.localScale.x + 2f*(zoomSpeed*Time.deltaTime) , colliderFooter.transform.localScale.y - 1.7f*(zoomSpeed*Time.deltaTime) , colliderFooter.transform.localScale.z);
			colliderFooter.transform.localScale = scFoot;

			recalculateScreenBounds();
		}
	}

	void recalculateScreenBounds(){
		maxV.x = Screen.width;
		maxV.y = maxCameraY;

		// Converts the screen corners of the usable strip to world points, so the bounds follow
		// the current zoom.
		maxV = Camera.main.ScreenToWorldPoint(maxV);
		minV.x = 0;
		minV.y = minCameraY;

		minV = Camera.main.ScreenToWorldPoint(minV);

		// Example: a background scale of 2000 and a visible width of 1200 let the camera x range
		// from -400 to 400.
		cameraCorralito.x = (fondo.transform.localScale.x-(maxV.x-minV.x))/2.0f;
		cameraCorralito.y = (fondo.transform.localScale.y-(maxV.y-minV.y))/2.0f;
		maxZoomReached = maxV.x-minV.x>fondo.transform.localScale.x || maxV.y-minV.y>fondo.transform.localScale.y;

		limitCameraPosition();
	}

	void limitCameraPosition(){
		// dragChange is reused as scratch here; Update recomputes it before the next use during a
		// drag.
		dragChange = camera.transform.position;
		if(dragChange.x<-cameraCorralito.x){
			dragChange.x=-cameraCorralito.x;
		}else if(dragChange.x>cameraCorralito.x){
			dragChange.x=cameraCorralito.x;
		}
		camera.transform.position = dragChange;
	}

    public void decideScreenAlertHelper() {
		if (App.tutorialFakefinished) {

			alertRightmargin.x = Screen.width;
			alertRightmargin.y = 0.0f;
			alertRightmargin = Camera.main.ScreenToWorldPoint (alertRightmargin);
			
			alertLeftmargin.x = 0.0f;
			alertLeftmargin.y = 0.0f;
			alertLeftmargin = Camera.main.ScreenToWorldPoint (alertLeftmargin);

			bool buildingInLeftSide = false;
			bool buildingInRightSide = false;
			foreach (Edifici ed in App.edificiArray) {
				if (ed.globoObj != null && ed.globoObj.activeSelf) {
				// A balloon counts as off screen when it is more than 35 world units past the left
				// or right edge, e.g. an edge at -300 and a balloon at -340.
				if (ed.globoObj.transform.position.x + 35 < alertLeftmargin.x) {
						buildingInLeftSide = true;
					}
					
				else if (ed.globoObj.transform.position.x - 35 > alertRightmargin.x) {
						buildingInRightSide = true;
					}
				}
			}

			if (buildingInLeftSide) {
				( (GUIControllerHomeLayer) App.main.guiHomeLayer.gui_controller ).arrowLeft.SetActive(true);

			} else {
				( (GUIControllerHomeLayer) App.main.guiHomeLayer.gui_controller ).arrowLeft.SetActive(false);
			}
			
			if (buildingInRightSide) {
				( (GUIControllerHomeLayer) App.main.guiHomeLayer.gui_controller ).arrowRight.SetActive(true);
			} else {
				( (GUIControllerHomeLayer) App.main.guiHomeLayer.gui_controller ).arrowRight.SetActive(false);
			}
		}
    }
	
}
