// Stand-in for the intro scene file's inspector wiring of the home's uGUI buttons (each Button's onClick to its controller's method).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The floating buttons over the city, the home's league, match and notice boxes and
		/// the carousels with their arrows; a button with no inspector field of its own is a child named after
		/// its method (e.g. MainController/GUINewHome/ButtonInfoLiga).</summary>
		static void HomeButtons(Main main)
		{
			GUIControllerHomeLayer layer = (GUIControllerHomeLayer)main.guiHomeLayer.gui_controller;
			layer.vickyButton.onClick.AddListener(layer.ButtonVicky);
			layer.matchButton.onClick.AddListener(layer.ButtonPartido);

			GUIControllerNewHome home = (GUIControllerNewHome)main.guiNewHome.gui_controller;
			Button(home.transform, "ButtonInfoLiga", home.ButtonInfoLiga);
			Button(home.transform, "ButtonInfoCopa", home.ButtonInfoCopa);
			Button(home.transform, "ButtonInfoPrivada", home.ButtonInfoPrivada);
			// The carousels page through the notice boxes that the home puts in messagesContainer and
			// through the two match boxes, which sit in the match carousel's container.
			home.messagesScrollSnap.ScreensContainer = (RectTransform)home.messagesContainer;
			foreach (GUINewHomeMatchBox box in new[] { home.previousMatchBox, home.nextMatchBox })
			{
				box.transform.SetParent(home.matchScrollSnap.ScreensContainer, false);
				Button(box.transform, "ButtonMatch", box.ButtonMatch);
				Button(box.transform, "ButtonTeam1", box.ButtonTeam1);
				Button(box.transform, "ButtonTeam2", box.ButtonTeam2);
			}
			// The notice box is a prefab: its copies' buttons call the copies.
			GUINewHomeMessageBox message = home.messagePrefab.GetComponent<GUINewHomeMessageBox>();
			message.accion.onClick.AddListener(message.ButtonAccionEmpleado);
			message.borrar.onClick.AddListener(message.ButtonDeleteMessage);
			foreach (RectTransformSnap snap in new[] { home.matchScrollSnap, home.messagesScrollSnap })
			{
				snap.arowButtonLeft.onClick.AddListener(snap.ButtonArrowPrevious);
				snap.arowButtonRight.onClick.AddListener(snap.ButtonArrowNext);
			}
		}

		static void Button(Transform parent, string name, UnityAction click)
		{
			GameObject go = Add(name, parent);
			go.AddComponent<RectTransform>();
			go.AddComponent<Button>().onClick.AddListener(click);
		}
	}
}
