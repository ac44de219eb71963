using UnityEngine;
using System.Collections;
using simuladordev;

/// <summary>
/// The match viewer's data, on the Globals object beside webVisualizer. It takes the match's
/// input.xml (the one the partido scene downloads for App.idPartidoToShow; the tutorial's from
/// Resources), plays it through the simulator and keeps one record a turn, so that irTurno can go
/// to any turn, forwards or back. Indexes 0..10 are the local team and 11..21 the visitor (0 and 11
/// the keepers), whatever side the simulator has them on.
/// </summary>
public class Datos : MonoBehaviour {

	public static int maxTurn;

	public bool isTutorial;
	public int turnoTotal;
	public CDatosTurno turno = new CDatosTurno();
	public int minutos = 30;

	// Se simulan tantos turnos por frame mientras carga.
	const int TURNOS_FRAME = 2000;

	int turnos;
	int actual;
	float[] balon = new float[0];
	float[] posiciones = new float[0];
	byte[] animaciones = new byte[0];
	byte[] direcciones = new byte[0];
	byte[] energias = new byte[0];
	byte[] sonidos = new byte[0];

	void Awake() {
		GlobalData.bMatchLoaded = false;
		isTutorial = App.idPartidoToShow == -1258;
	}

	IEnumerator Start() {
		if (isTutorial) {
			TextAsset txt = (TextAsset)Resources.Load("xml/input_tutorial");
			return simula(txt.text);
		}
		int id = App.idPartidoToShow;
		string url = UserConnection.StrikerUrl + "ficheros/partidos/" + string.Format("{0:000}/{1:000}/{2:000}/", id / 1000000 % 1000, id / 1000 % 1000, id % 1000) + "input.xml";
		return GUIControllerSimuladorDatos.getUrlAsynk(url, cargaInput);
	}

	void cargaInput(string data, bool success) {
		if (!success) {
			Application.LoadLevel("partido");
			return;
		}
		StartCoroutine(simula(data));
	}

	IEnumerator simula(string xml) {
		InputData.load(xml);
		Program.Main(xml, minutos);
		Snapshot snap = null;
		while (Program.nextTurn()) {
			snap = Snapshot.saveSnapShot(snap);
			guarda(snap);
			if (turnos % TURNOS_FRAME == 0) yield return null;
		}
		if (isTutorial) EventData.loadEvents(null, true);
		irTurno(0);
		GetComponent<webVisualizer>().gui.fillInitialInformation();
		GlobalData.bMatchLoaded = true;
	}

	void guarda(Snapshot snap) {
		if (turnos * 3 >= balon.Length) {
			int n = System.Math.Max(4096, turnos * 2);
			System.Array.Resize(ref balon, n * 3);
			System.Array.Resize(ref posiciones, n * 44);
			System.Array.Resize(ref animaciones, n * 22);
			System.Array.Resize(ref direcciones, n * 22);
			System.Array.Resize(ref energias, n * 22);
			System.Array.Resize(ref sonidos, n * 4);
		}
		balon[turnos * 3] = snap.ball_x;
		balon[turnos * 3 + 1] = snap.ball_y;
		balon[turnos * 3 + 2] = snap.ball_z;
		for (int lado = 0; lado < 2; lado++) {
			simulador.Team equipo = simulador.GameStates.teams[lado];
			// El simulador cambia los equipos de lado; el visor los quiere siempre en su sitio.
			int base_visor = equipo.tprefs.visitor ? 11 : 0;
			for (int j = 0; j < 11; j++) {
				int i = lado * 11 + j;
				int v = turnos * 22 + base_visor + j;
				posiciones[v * 2] = snap.getXPlayer(i);
				posiciones[v * 2 + 1] = snap.getZPlayer(i);
				animaciones[v] = (byte)(j == 0 ? animPortero(snap.getAnimKeeper(i), snap.getDir(i)) : snap.getAnim(i));
				direcciones[v] = (byte)snap.getDir(i);
				simulador.Player p = j == 0 ? equipo.keeper : equipo.main_players[j - 1];
				energias[v] = (byte)Mathf.Clamp(p.prefs.energia * 100f / 99f, 0f, 100f);
			}
		}
		sonidos[turnos * 4] = (byte)simulador.Sounds.audio1;
		sonidos[turnos * 4 + 1] = (byte)simulador.Sounds.audio1_vol;
		sonidos[turnos * 4 + 2] = (byte)simulador.Sounds.audio2;
		sonidos[turnos * 4 + 3] = (byte)simulador.Sounds.audio2_vol;
		turnos++;
	}

	/// <summary>
	/// The keeper's action in the animator's keeper states: dives to the side the keeper faces.
	/// </summary>
	int animPortero(int accion, int dir) {
		bool izquierda = dir == AnimationController.WEST || dir == AnimationController.NORTHWEST || dir == AnimationController.SOUTHWEST;
		switch (accion) {
			case simulador.Keeper.ACCION_SALTO_LARGO:
			case simulador.Keeper.ACCION_SALTO_ABAJO: return izquierda ? 6 : 5;
			case simulador.Keeper.ACCION_SALTO_ARRIBA: return 4;
			case simulador.Keeper.ACCION_CORRER: return 2;
			case simulador.Keeper.ACCION_CHUTAR: return 7;
			default: return 10;
		}
	}

	/// <summary>
	/// Every getter then reads this turn; a turn past the end reads the last one.
	/// </summary>
	public void irTurno(int t) {
		actual = Mathf.Clamp(t, 0, turnos - 1);
		turno.audio1 = sonidos[actual * 4];
		turno.volumen1 = sonidos[actual * 4 + 1];
		turno.audio2 = sonidos[actual * 4 + 2];
		turno.volumen2 = sonidos[actual * 4 + 3];
	}

	public float getBallXPlayer() { return balon[actual * 3]; }
	public float getBallYPlayer() { return balon[actual * 3 + 1]; }
	public float getBallZPlayer() { return balon[actual * 3 + 2]; }
	public float getXPlayer(int i) { return posiciones[(actual * 22 + i) * 2]; }
	public float getZPlayer(int i) { return posiciones[(actual * 22 + i) * 2 + 1]; }
	public int getAnim(int i) { return animaciones[actual * 22 + i]; }
	public int getAnimKeeper(int i) { return animaciones[actual * 22 + i]; }
	public int getDir(int i) { return direcciones[actual * 22 + i]; }
	public int getEnergy(int i) { return energias[actual * 22 + i]; }
}
