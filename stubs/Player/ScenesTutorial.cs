// Stand-in for the Unity scene file of "tutorial" (the first-run tutorial): its objects, components and field wiring.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static readonly string[] tutorialAnims = { "flecha:next", "hide_flecha:next", "pointer_alineacion:reclamo2:1", "pointer_infiltrar:reclamo3:3",
			"cobro_oros:text_balls:1", "hospital_home:reclamo4:3", "pointer_taquilla:reclamo4:5", "pointer_taquilla2:reclamo5:5", "pointer_taquilla3:reclamo6:5",
			"pointer_catering1:reclamo7:7", "pointer_catering2:reclamo8:7", "pointer_catering3:reclamo10:9", "pointer_store:reclamo9:8" };

		/// <summary>The tutorial: the city's header and menu as a backdrop, the camera, the buildings
		/// each step points at, and MainController (MainTutorial, kept into the match) with its twelve
		/// step panels, their controller, the loading panel and the pointers.</summary>
		static void Tutorial()
		{
			GameObject sound = Add("SoundManager", null);
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>();
			Add("fondo", null).transform.localScale = new Vector3(2000, 1400, 1);
			foreach (string zona in new[] { "zona_entreno_high", "zona_hospital_high", "zona_estadi_high", "zona_restaurant_high" })
			{
				GameObject building = Add(zona, null);
				building.AddComponent<Renderer>();
				Add("flecha", building.transform).SetActive(false);
			}

			GameObject mainObj = Add("MainController", null);
			MainTutorial main = mainObj.AddComponent<MainTutorial>();
			main.guiHeader = Panel("GUIHeader", null, null);
			main.guiMenu = Panel("GUIMenu", null, null);
			main.guiHeader.gameObject.SetActive(true);
			main.guiMenu.gameObject.SetActive(true);

			main.cameraControl = CityCamera();
			main.cameraControl.mainController = main;

			GameObject pasos = Add("GUIPasosTutorial", mainObj.transform);
			pasos.AddComponent<GUIControllerPasosTutorial>();
			main.guiPaso = new BravinexGUI[12];
			for (int i = 0; i < main.guiPaso.Length; i++)
			{
				main.guiPaso[i] = Panel("GUIPaso" + i, pasos.transform, null);
				main.guiPaso[i].layout = "GUIPasosTutorial";
			}
			main.loading = Panel("GUILoading", mainObj.transform, null);
			main.clavePaso = new string[32];
			for (int i = 0; i < main.clavePaso.Length; i++) main.clavePaso[i] = "TUTORIAL_PASO_" + i.ToString("00");
			main.vickies = new Texture2D[15];
			for (int i = 0; i < main.vickies.Length; i++) main.vickies[i] = (Texture2D)Resources.Load("tutorial/vicky" + i);

			// Each pointer bobs an element of the step panel it belongs to (name:element[:panel]).
			foreach (string a in tutorialAnims)
			{
				string[] w = a.Split(':');
				BravinexGUIAnimation anim = With<BravinexGUIAnimation>("anim_" + w[0], mainObj.transform);
				anim.element = w[1];
				if (w.Length > 2) anim.gui = main.guiPaso[int.Parse(w[2])];
				typeof(MainTutorial).GetField("anim_" + w[0]).SetValue(main, anim);
			}
		}
	}
}
