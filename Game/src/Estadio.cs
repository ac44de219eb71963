/*
 * Turns stadium sections and whole-level rings on and off from server data. `gradas` holds the
 * section objects per tier row, `anillos_completos` one ring object per level, and
 * `construcciones` one state per section: a level above zero, -1 for a section under works, or 0.
 * `Start` fills the tables from named children, and `loadData` may run it early. `loadData` then
 * shows sections and a ring and records their states, which `activateObras` and `acabarObras`
 * later read to show or clear the works.
 */
using UnityEngine;
using System.Collections;

public class Estadio : MonoBehaviour {

	public const int MAX_GRADA = 3;
	public const int MAX_SECCION = 7;

	double terra;
	double vorera;
	double obras;
	double cesped;
	double accesos;
	int nivel_completo;

	public bool enConstruccion = false;

	GameObject[,] gradas;
	GameObject[] anillos_completos;
	GameObject[] niveles;

	public int[,] construcciones;

	bool initialized;

	void Start() {
		if (initialized) {
			return;
		}

		initialized = true;
		// Row 0 uses only two columns (g01, g02), so gradas[0,2] to gradas[0,7] stay null; the -1
		// state is therefore only written where a section object exists.
		gradas = new GameObject[MAX_GRADA+1, MAX_SECCION+1];
		anillos_completos = new GameObject[MAX_GRADA];
		niveles = new GameObject[MAX_GRADA];
		construcciones = new int[MAX_GRADA+1, MAX_SECCION+1];

		niveles[0] = transform.FindChild("nivel1").gameObject;
		niveles[1] = transform.FindChild("nivel2").gameObject;
		niveles[2] = transform.FindChild("nivel3").gameObject;

		gradas[0,0] = niveles[0].transform.FindChild("g01").gameObject;
		gradas[0,1] = niveles[0].transform.FindChild("g02").gameObject;
		// Rows 0 and 1 both come from the nivel1 child, while nivel2 and nivel3 supply rows 2 and
		// 3.
		gradas[1,0] = niveles[0].transform.FindChild("g1").gameObject;
		gradas[1,1] = niveles[0].transform.FindChild("g2").gameObject;
		gradas[1,2] = niveles[0].transform.FindChild("g3").gameObject;
		gradas[1,3] = niveles[0].transform.FindChild("g4").gameObject;
		gradas[1,4] = niveles[0].transform.FindChild("g5").gameObject;
		gradas[1,5] = niveles[0].transform.FindChild("g6").gameObject;
		gradas[1,6] = niveles[0].transform.FindChild("g7").gameObject;
		gradas[1,7] = niveles[0].transform.FindChild("g8").gameObject;

		gradas[2,0] = niveles[1].transform.FindChild("g1").gameObject;
		gradas[2,1] = niveles[1].transform.FindChild("g2").gameObject;
		gradas[2,2] = niveles[1].transform.FindChild("g3").gameObject;
		gradas[2,3] = niveles[1].transform.FindChild("g4").gameObject;
		gradas[2,4] = niveles[1].transform.FindChild("g5").gameObject;
		gradas[2,5] = niveles[1].transform.FindChild("g6").gameObject;
		gradas[2,6] = niveles[1].transform.FindChild("g7").gameObject;
		gradas[2,7] = niveles[1].transform.FindChild("g8").gameObject;

		gradas[3,0] = niveles[2].transform.FindChild("g1").gameObject;
		gradas[3,1] = niveles[2].transform.FindChild("g2").gameObject;
		gradas[3,2] = niveles[2].transform.FindChild("g3").gameObject;
		gradas[3,3] = niveles[2].transform.FindChild("g4").gameObject;
		gradas[3,4] = niveles[2].transform.FindChild("g5").gameObject;
		gradas[3,5] = niveles[2].transform.FindChild("g6").gameObject;
		gradas[3,6] = niveles[2].transform.FindChild("g7").gameObject;
		gradas[3,7] = niveles[2].transform.FindChild("g8").gameObject;

		anillos_completos[0] = niveles[0].transform.FindChild("completo").gameObject;
		anillos_completos[1] = niveles[1].transform.FindChild("completo").gameObject;
		anillos_completos[2] = niveles[2].transform.FindChild("completo").gameObject;		
	}

	void Update () {
	
	}
		
	public void loadData(Hashtable valores) {
		// `Start` is guarded by initialized, so calling it here builds the tables when data
		// arrives before Unity's own `Start`, and that later call returns at once.
		if (!initialized) {
			Start();
		}
		// Numeric entries must be boxed doubles, even nivel_completo, which is then truncated to
		// int; any other boxed type makes these casts throw.
		terra = (double)valores["base"];
		vorera = (double)valores["vorera"];
		obras = (double)valores["obras"];
		cesped = (double)valores["cesped"];
		accesos = (double)valores["accesos"];
		nivel_completo = (int)((double)valores["nivel_completo"]);
		
		int num_gradas = MAX_GRADA+1;
		string[] isGrada = new string[num_gradas];
		isGrada[0] = (string)valores["grada0"];
		isGrada[1] = (string)valores["grada1"];
		isGrada[2] = (string)valores["grada2"];
		isGrada[3] = (string)valores["grada3"];
		
		string[] hasInc = new string[num_gradas];
		hasInc[0] = (string)valores["inc0"];
		hasInc[1] = (string)valores["inc1"];
		hasInc[2] = (string)valores["inc2"];
		hasInc[3] = (string)valores["inc3"];
		
		//obres
		construcciones = new int[MAX_GRADA+1, MAX_SECCION+1];
		string[] partes_obras;
		// Each incN string is a comma list, one entry per section; a positive entry marks the
		// section -1. At most seven entries are read, so column 7 is never marked, and a row whose
		// string is empty keeps all zeros.
		for(int i=0; i<num_gradas; ++i) {
			if(hasInc[i]!=string.Empty) {
				partes_obras = hasInc[i].Split(',');
				int length = Mathf.Min (MAX_SECCION, partes_obras.Length);
				for(int j=0; j<length; ++j) {
					int inc = int.Parse (partes_obras[j]);
					
					if(inc > 0 && gradas[i,j] != null) {
						construcciones[i,j] = -1;
					} else {
						construcciones[i,j] = 0;
					}
				}
			}
		}
		
		// Clamped to 3 so it can index `anillos_completos`. With nivel_completo 2, primeraGrada is
		// 3, so only row 3 sections are switched on; with 0, every row's sections are.
		nivel_completo = Mathf.Min(MAX_GRADA, nivel_completo);
		int primeraGrada = nivel_completo == 0 ? 0 : nivel_completo + 1;
		
		for(int i=0; i<= MAX_GRADA; ++i) {
			string[] partes = isGrada[i].Split(',');
			for(int j=0; j<partes.Length; ++j) {
				int nivelGrada = int.Parse (partes[j]);

				// Levels are recorded for hidden rows too, but a -1 from the works list is kept
				// rather than overwritten.
				if(nivelGrada > 0) {
					if(i >= primeraGrada) {
						gradas[i,j].SetActive(true);
					}
					if(construcciones[i,j] >= 0) {
						construcciones[i,j] = nivelGrada;
					}
				}
			}
		}
		
		if(nivel_completo > 0) {
			anillos_completos[nivel_completo-1].SetActive(true);			
		}

	}

	/// <summary>
	/// Sections marked -1 get a grey texture whose path uses the row and the 1-based column; for
	/// example, row 2, column 0 loads ciutat/grada_n2_1_grey. They and all built sections are then
	/// shown, while every ring is hidden.
	/// </summary>
	public void activateObras() {
		for(int i=0; i<= MAX_GRADA; ++i) {
			for(int j=0; j<= MAX_SECCION; ++j) {
				int inc = construcciones[i,j];
				if(inc < 0) {
					gradas[i,j].renderer.material.mainTexture = (Texture2D)Resources.Load("ciutat/grada_n"+i+"_"+(j+1)+"_grey");
					gradas[i,j].SetActive(true);					
				} else if(inc > 0 && gradas[i,j] != null) {
					gradas[i,j].SetActive(true);
				}
			}
		}

		foreach(GameObject anillo in anillos_completos) {
			anillo.SetActive(false);
		}

		foreach(GameObject obra in App.obras) {
			if(obra != null) {
				obra.SetActive(true);
			}
		}
		enConstruccion = true;
	}

	/// <summary>
	/// Puts back the texture path without _grey on sections marked -1 and hides `App.obras`. It
	/// leaves on the sections that `activateObras` showed and does not bring the rings back.
	/// </summary>
	public void acabarObras() {
		for(int i=0; i<= MAX_GRADA; ++i) {
			for(int j=0; j<= MAX_SECCION; ++j) {
				int inc = construcciones[i,j];

				if(inc < 0 && gradas[i,j] != null) {
					gradas[i,j].renderer.material.mainTexture = (Texture2D)Resources.Load("ciutat/grada_n"+i+"_"+(j+1));
				}
			}
		}

		foreach(GameObject obra in App.obras) {
			obra.SetActive(false);
		}
		enConstruccion = false;
	}
}
