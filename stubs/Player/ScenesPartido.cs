// Stand-in for the Unity scene file of "partido" (the match screens): its objects, components and field wiring.
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The match screens of App.idPartidoToShow: the top bar that loads the match, the
		/// statistics (shown first), line-ups with the two team tables, MVP and the bottom menu;
		/// GUI_GLOBAL/GUILoading over them while the data loads; the persistent singleton whose
		/// loading screen the menu shows before the viewer loads.</summary>
		static void Partido()
		{
			GameObject singleton = Add("MyUnitySingleton", null);
			singleton.AddComponent<AudioSource>();
			singleton.AddComponent<MyUnitySingleton>();
			GameObject loadingScreen = Add("loadingScreen", singleton.transform);
			loadingScreen.AddComponent<GUIText>().text = "Loading...";
			loadingScreen.SetActive(false);
			singleton.AddComponent<GlobalReferences>().loadingScreen = loadingScreen;

			BravinexGUI loading = Panel("GUILoading", Add("GUI_GLOBAL", null).transform, typeof(GUIControllerLoading));
			((GUIControllerLoading)loading.gui_controller).gui = loading;
			loading.gameObject.SetActive(true);

			BravinexGUI datosGui = Panel("GUISimuladorDatos", null, typeof(GUIControllerSimuladorDatos));
			BravinexGUI menuGui = Panel("GUISimuladorMenu", null, typeof(GUIControllerSimuladorMenu));
			BravinexGUI estGui = Panel("GUISimuladorEstadisticas", null, typeof(GUIControllerSimuladorEstadisticas));
			BravinexGUI aliGui = Panel("GUISimuladorAlineacion", null, typeof(GUIControllerSimuladorAlineacion));
			BravinexGUI localGui = Panel("GUISimuladorAlineacionLocal", aliGui.transform, null);
			BravinexGUI visitorGui = Panel("GUISimuladorAlineacionVisitor", aliGui.transform, null);
			BravinexGUI mvpGui = Panel("GUIMvp", null, typeof(GUIControllerMvp));
			foreach (BravinexGUI g in new[] { datosGui, menuGui, estGui, localGui }) g.gameObject.SetActive(true);

			GUIControllerSimuladorDatos datos = (GUIControllerSimuladorDatos)datosGui.gui_controller;
			GUIControllerSimuladorEstadisticas est = (GUIControllerSimuladorEstadisticas)estGui.gui_controller;
			datos.guiEst = est;
			est.gui = estGui;
			est.guiAlineacion = aliGui;
			est.guiMenu = menuGui.gameObject;
			est.datos = datos;

			GUIControllerSimuladorAlineacion ali = (GUIControllerSimuladorAlineacion)aliGui.gui_controller;
			ali.gui = aliGui;
			ali.guiLocal = localGui;
			ali.guiVisitor = visitorGui;
			ali.datos = datos;

			GUIControllerSimuladorMenu menu = (GUIControllerSimuladorMenu)menuGui.gui_controller;
			menu.guiAlineacion = aliGui;
			menu.guiEstadisticas = estGui;
			menu.guiMVP = mvpGui;
			menu.guiMenu = menuGui;
			menu.loadingScreen = loadingScreen;

			GUIControllerMvp mvp = (GUIControllerMvp)mvpGui.gui_controller;
			mvp.datosPartido = datos;
			mvp.gui = mvpGui;

			// What the code reaches here through App.main and App.screen: the gold popup of the bonus
			// (Store.gastaOros) with its alert and ball shop, this scene's loading overlay, and the
			// screens ScreenManager closes.
			Main main = MainController(loading);
			foreach (GameObject go in PlayerLoop.Objects.Where(o => o.transform.root == main.transform).ToArray())
				foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) Wire(c, c is BravinexGUIController);
			// Of those, the city's screens that ScreenManager switches and closes are out of sight here.
			Transform ciudad = Add("ciudad", main.transform).transform;
			ciudad.gameObject.SetActive(false);
			BravinexGUI[] aqui = { main.guiPopupGold, main.guiPopupInfo, main.guiStore, main.guiPack };
			foreach (Transform t in main.transform.Cast<Transform>().ToArray())
				if (t != ciudad && !aqui.Contains(t.GetComponent<BravinexGUI>())) t.SetParent(ciudad, false);
			App.main = main;
			App.screen = main.GetComponent<ScreenManager>();
		}
	}
}
