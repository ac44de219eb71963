/*
 * Drives the home screen: the last and next match boxes, the league, cup and private-league
 * standings with trend arrows, and a scrolling list of notice boxes gathered from the employees of
 * ten buildings. Init fills the matches and competitions, then collects employees and rebuilds the
 * notices, and initialises the scroll snaps 0.2 seconds later. Notice boxes are pooled:
 * messageBucket_ON maps a notice id to its visible box and messageBucket_OFF holds hidden boxes
 * for reuse. UpdateMessagesExternal only sets a flag, and the refresh happens the next time the
 * object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


public class GUIControllerNewHome : BravinexGUIController {

	[Header("Partidos")]
	public RectTransformSnap matchScrollSnap;
	public GUINewHomeMatchBox previousMatchBox;
	public GUINewHomeMatchBox nextMatchBox;
	
	[Header("Competiciones")]
	public Text liga;
	public Text ligaPos;
	public Image ligaChange;
	public Text copa;
	public Text privada;
	public Text privadaPos;
	public Image privadaChange;
	public Sprite arrowGood;
	public Sprite arrowIgual;
	public Sprite arrowBad;

	[Header("Mensajes")]
	public RectTransformSnap messagesScrollSnap;
	public Transform messagesContainer;
	public GameObject messagePrefab;
	public GameObject noMessages;
	/// <summary>
	/// Active boxes keyed by notice id; a present key means that notice already has a box, so
	/// repeated updates never create a second box for it.
	/// </summary>
	Dictionary<long,GUINewHomeMessageBox> messageBucket_ON;
	/// <summary>
	/// Hidden boxes waiting for reuse; created lazily by GetMessageBox.
	/// </summary>
	List<GUINewHomeMessageBox> messageBucket_OFF;
	/// <summary>
	/// Rebuilt by GetAllEmpleados; UpdateMessages iterates it, so it must be filled first.
	/// </summary>
	List<Empleat> empleados;
	bool hasToUpdateMessagesExternal=false;

	/// <summary>
	/// Only refreshes when UpdateMessagesExternal set the flag; UpdateMessages clears it again.
	/// </summary>
	public void OnEnable(){
		// actualizar avisos, si se han regresado de la pantalla medico, idiomas o relojes
		if(hasToUpdateMessagesExternal){
			GetAllEmpleados();
			UpdateMessages();
		}
	}

	public override void CustomStart () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
	}

	public override void goBack () {
	}

	public void Init(){
		previousMatchBox.Init(App.sbt.ultimo_partido,true);
		nextMatchBox.Init(App.sbt.proximo_partido,false);
		// Invoke finds the method by its name string, so renaming InitMatchdelayed silently stops
		// the call.
		Invoke("InitMatchdelayed",0.2f);
		SetCompeticiones();
		// mensajes
		GetAllEmpleados();
		UpdateMessages();
	}

	public void InitMatchdelayed(){
		matchScrollSnap.Init();
	}

	public void SetCompeticiones(){
		EquipoData data = App.sbt.equipo;
		liga.text = LocaleManager.getLiteral("DIVISON")+" "+data.liga;
		// A position of 0 shows "-"; for example 3 shows "3".
		ligaPos.text = (data.liga_pos==0 ? "-" : data.liga_pos+"");
		// arrow liga
		if(data.liga_change>0){
			ligaChange.sprite = arrowGood;
		}else if(data.liga_change<0){
			ligaChange.sprite = arrowBad;
		}else{
			ligaChange.sprite = arrowIgual;
		}
		copa.text = LocaleManager.getLiteral("RONDA")+" "+data.ronda_copa;
		// A null or empty private-league name means no private league: the position is cleared and
		// the arrow hidden.
		if(data.privada!=null && data.privada!=string.Empty){
			privada.text = UserConnection.DecodeHtmlChars(data.privada);
			privadaPos.text = (data.privada_pos==0 ? "-" : data.privada_pos+"");
			// arrow privada
			privadaChange.enabled = true;
			if(data.privada_change>0){
				privadaChange.sprite = arrowGood;
			}else if(data.privada_change<0){
				privadaChange.sprite = arrowBad;
			}else{
				privadaChange.sprite = arrowIgual;
			}
		}else{
			// no tiene privada
			privada.text = LocaleManager.getLiteral("Sin privada");
			privadaPos.text = string.Empty;
			// arrow privada
			privadaChange.enabled = false;
		}
	}

	public void GetAllEmpleados(){
		Edifici[] buildings = new Edifici[]{
			App.hospital,
			App.entreno,
			App.masia,
			App.gimnas,
			App.oficina,
			App.estacio,
			App.parking,
			App.restaurant,
			App.tenda,
			App.estadi
		};
		// The list is reused and cleared rather than reallocated on later calls.
		if(empleados==null){
			empleados = new List<Empleat>();
		}else{
			empleados.Clear();
		}
		for(int i=0;i<buildings.Length;++i){
			// Empty slots are skipped, so each building adds zero to two employees, empleado1
			// before empleado2.
			if(buildings[i].empleado1!=null){
				empleados.Add(buildings[i].empleado1);
			}
			if(buildings[i].empleado2!=null){
				empleados.Add(buildings[i].empleado2);
			}
		}
	}

	public void UpdateMessagesExternal(){
		hasToUpdateMessagesExternal = true;
	}

	public void UpdateMessages(){
		bool hasAny = false;
		// Ids seen in this pass; any active box whose id is missing here is removed afterwards.
		List<long> usedMessages = new List<long>();
		// Deactivating the prefab means clones made from it start inactive.
		messagePrefab.SetActive(false);
		if(messageBucket_ON==null){
			messageBucket_ON = new Dictionary<long,GUINewHomeMessageBox>();
		}
		foreach(Empleat empleat in empleados){
			if(empleat.avisos!=null){
				foreach(Aviso aviso in empleat.avisos){
					// An existing box is kept as is and is not re-initialised with the current
					// notice data.
					if(!messageBucket_ON.ContainsKey(aviso.id)){
						// instanciar caja de mensaje y meterla en el diccionario de mensajes activos
						GUINewHomeMessageBox box = GetMessageBox();
						box.Init(this,empleat,aviso);
						messageBucket_ON.Add(aviso.id,box);
					}
					// Added even for notices that already had a box, so they survive the stale
					// check below.
					usedMessages.Add(aviso.id);
					hasAny=true;
				}
			}
		}
		// comprobar aquellos avisos que han caducado y eliminarlos
		List<long> keys = new List<long>(messageBucket_ON.Keys);
		foreach(long id in keys){
			if(!usedMessages.Contains(id)){
				// eliminar
				RemoveMessage(messageBucket_ON[id]);
			}
		}
		// The empty-state object shows only when no employee has any notice.
		if(!hasAny){
			noMessages.SetActive(true);
		}else{
			noMessages.SetActive(false);
		}
		hasToUpdateMessagesExternal = false;
		Invoke("InitDelayed",0.2f);
	}

	void InitDelayed(){
		messagesScrollSnap.Init();
	}

	/// <summary>
	/// Returns the first pooled box if there is one; otherwise it instantiates the prefab under the
	/// container with worldPositionStays false, so the prefab's local layout is kept.
	/// </summary>
	public GUINewHomeMessageBox GetMessageBox(){
		if(messageBucket_OFF==null){
			messageBucket_OFF = new List<GUINewHomeMessageBox>();
		}
		if(messageBucket_OFF.Count<=0){
			// crear nuevo
			GameObject go = GameObject.Instantiate(messagePrefab,Vector3.zero,Quaternion.identity) as GameObject;
			go.transform.SetParent(messagesContainer,false);
			GUINewHomeMessageBox box = go.GetComponent<GUINewHomeMessageBox>();
			return box;
		}else{
			// sacarlo del bucket off
			GUINewHomeMessageBox box = messageBucket_OFF[0];
			messageBucket_OFF.RemoveAt(0);
			return box;
		}
	}

	/// <summary>
	/// Hides the box, returns it to the pool and drops its dictionary entry by the id of the notice
	/// it holds.
	/// </summary>
	public void RemoveMessage(GUINewHomeMessageBox box){
		box.gameObject.SetActive(false);
		messageBucket_OFF.Add(box);
		messageBucket_ON.Remove(box.aviso.id);
	}

	/// <summary>
	/// Each info button plays a click, opens a fixed web screen index and logs a tracking event.
	/// </summary>
	public void ButtonInfoLiga(){
		App.sound.playSound("click");
		App.web.showScreen(1);
		Tracker.trackGUI("Desplegable", "Liga", 1);
	}

	public void ButtonInfoCopa(){
		App.sound.playSound("click");
		App.web.showScreen(4);
		Tracker.trackGUI("Desplegable", "Copa", 1);
	}

	public void ButtonInfoPrivada(){
		App.sound.playSound("click");
		App.web.showScreen(2);
		Tracker.trackGUI("Desplegable", "Liga privada", 1);
	}

	public override void CustomUpdate () {
	}
	
}
