// Stand-in for the Unity scene files: the chat tab's uGUI buttons and their onClick wiring in the intro scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The chat as the inspector wired it: the floating button that opens the tab
		/// (MainController/ButtonChat), inside GUIChat the close, room and send buttons, and on each
		/// message box a button to the sender's page.
		/// </summary>
		static void Chat(Main main)
		{
			GUIControllerChat chat = (GUIControllerChat)main.guiChat.gui_controller;
			chat.boxes = new List<GUIChatBox>();
			chat.inputField.text = string.Empty;
			With<Button>("ButtonChat", main.transform).onClick.AddListener(chat.ButtonOpenPestanya);
			With<Button>("ButtonClose", chat.transform).onClick.AddListener(chat.ButtonClosePestanya);
			chat.buttonSend.onClick.AddListener(chat.ButtonSendChat);
			foreach (string sala in new[] { "general", "mercado", "liga" })
			{
				string nombre = sala;
				With<Button>("ButtonRoom_" + sala, chat.transform).onClick.AddListener(() => chat.ButtonOpenRoom(nombre));
			}
			GUIChatBox box = chat.boxPrefab.GetComponent<GUIChatBox>();
			chat.boxPrefab.AddComponent<Button>().onClick.AddListener(box.ButtonUser);
		}
	}
}
