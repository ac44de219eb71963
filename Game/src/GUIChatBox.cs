/*
 * Fills one chat row from a message: Init keeps it, fills the name, text and elapsed-time labels
 * and shows the row; the user button opens the sender's page in the web view.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIChatBox : MonoBehaviour {

 	public Text nombre;
 	public Text contenido;
	public Text fecha;
 
 
 	private Chat.Message chat; //de la competición
 	public void Init(Chat.Message _chat) {
 		chat = _chat;
 
 
 		UpdateContent();
 		this.gameObject.SetActive(true);
 	}
 
	public void UpdateContent()
	{
		// Names longer than 30 characters are cut to their first 30.
		nombre.text = (chat.user.Length>30)? chat.user.Substring(0,30) : chat.user;
		contenido.text = chat.text;

		fecha.text = App.formatPastTime(chat.getPassedTime());
	}
	public void ButtonUser() {
		App.web.showScreen(UserConnection.StrikerUrl+ "usuario.php?id=" + chat.user_id);
	}
}
