/*
 * Fills one home-screen match card from a Partido: the competition header and color by tipo, the
 * date, the team names, league positions with change arrows, rating bars and the shirts loaded by
 * URL. Init returns early on null and otherwise shows the card. Shirts arrive later through the
 * fetchimage callbacks, which show or hide each shirt image. The buttons open the match scene or a
 * team page.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUINewHomeMatchBox : MonoBehaviour {
	
 	public Text headerTiempo;
 	public Text headerCompeti;
	public Text fecha;

	public Text nombre1;
	public Text nombre2;
	
	public Text clasificacion1;
	public Text clasificacion2;

	public Text resultado1;
	public Text resultado2;

	public Image clasificacion_arrow1;
	public Image clasificacion_arrow2;

	public Image media1;
	public Image media2;

	public Image camiseta1;
	public Image camiseta2;

	public Sprite arrowGood;
	public Sprite arrowIgual;
	public Sprite arrowBad;

 	private Partido partido;
 
 	public void Init(Partido _partido, bool esPasado) {
 		partido = _partido;

		if(partido == null)
 			return;
		
		// tipo "2" is a friendly and "3" a cup; any other value, "1" included, keeps the league
		// literal and color.
		string competi = "LIGA";
 		Color colorHeader = new Color(122/255.0f,185/255.0f,40/255.0f); //LIGA
		if(partido.tipo == "2")
		{
			competi = "AMISTOSO";
			colorHeader = new Color(217/255.0f,83/255.0f,79/255.0f);//217 83 79
		}
		else if(partido.tipo == "3")
		{
			competi = "COPA";
			colorHeader = new Color(0/255.0f,191/255.0f,255/255.0f);//0 191 255
		}
        
		headerCompeti.text = LocaleManager.getLiteral(competi);
		headerCompeti.color = colorHeader;

		// Short date in the current culture, then 24-hour time; e.g. a match at 18:05 ends in ",
		// 18:05".
		fecha.text = partido.fechaDate.ToShortDateString() + ", " + partido.fechaDate.ToString("HH:mm");
 
		nombre1.text = UserConnection.DecodeHtmlChars(partido.nombre_equipo_a);
		nombre2.text = UserConnection.DecodeHtmlChars(partido.nombre_equipo_b);

		// Positions and arrows are shown only for tipo "1", though their texts and sprites are set
		// for every type.
		if(partido.tipo != "1")
		{	
			clasificacion1.gameObject.SetActive(false);
			clasificacion2.gameObject.SetActive(false);
			
			clasificacion_arrow1.gameObject.SetActive(false);
			clasificacion_arrow2.gameObject.SetActive(false);
		}
		else
		{
			clasificacion1.gameObject.SetActive(true);
			clasificacion2.gameObject.SetActive(true);
			
			clasificacion_arrow1.gameObject.SetActive(true);
			clasificacion_arrow2.gameObject.SetActive(true);

		}
		// A position of 0 shows as empty text.
		clasificacion1.text = (partido.clasificacion_a == 0)? "" : partido.clasificacion_a.ToString();
		clasificacion2.text = (partido.clasificacion_b == 0)? "" : partido.clasificacion_b.ToString();

		// Goals are shown only for past matches.
		if(esPasado)
		{	
			resultado1.text = partido.goles_equipo_a.ToString();
			resultado2.text = partido.goles_equipo_b.ToString();
			resultado1.gameObject.SetActive(true);
			resultado2.gameObject.SetActive(true);
		}
		else
		{
			resultado1.gameObject.SetActive(false);
			resultado2.gameObject.SetActive(false);
		}

		// Each team's arrow follows the sign of its position change: positive good, negative bad,
		// zero equal.
		if(partido.classificacion_cambio_a > 0)
		{
			clasificacion_arrow1.sprite = arrowGood;
		}
		else if(partido.classificacion_cambio_a < 0)
		{
			clasificacion_arrow1.sprite = arrowBad;
		}
		else
		{
			clasificacion_arrow1.sprite = arrowIgual;
		}

		if(partido.classificacion_cambio_b > 0)
		{
			clasificacion_arrow2.sprite = arrowGood;
		}
		else if(partido.classificacion_cambio_b < 0)
		{
			clasificacion_arrow2.sprite = arrowBad;
		}
		else
		{
			clasificacion_arrow2.sprite = arrowIgual;
		}
 
		// Ratings fill against 99; e.g. a media of 66 fills two thirds of the bar.
		media1.fillAmount = (float)partido.media_a / (float)(99);
		media2.fillAmount = (float)partido.media_b / (float)(99);
 
		App.connection.fetchimage(UserConnection.StrikerUrl + "camiseta_equipo.php?id=" + partido.id_equipo_a + "&tipo=2",SetCamiseta1);
		App.connection.fetchimage(UserConnection.StrikerUrl + "camiseta_equipo.php?id=" + partido.id_equipo_b + "&tipo=2",SetCamiseta2);
 
 		this.gameObject.SetActive(true);
 	}
 	public void SetCamiseta1 (Texture2D tex, bool success) {
 		if(success) {
			// The sprite covers the whole downloaded texture, with its pivot at the bottom-left
			// corner.
			Sprite mysprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.zero);
 			camiseta1.sprite = mysprite;
 			camiseta1.enabled = true;
 		}
 		else {
 			camiseta1.enabled = false;
 		}
 	}
 	public void SetCamiseta2 (Texture2D tex, bool success) {
 		if(success) {
			Sprite mysprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.zero);
 			camiseta2.sprite = mysprite;
 			camiseta2.enabled = true;
 		}
 		else {
 			camiseta2.enabled = false;
 		}
 	}	
 	
	public void ButtonMatch()
	{
		App.sound.playSound("click");

		App.screen.showLoading();
		// The match ID is parsed to an int and stored in App.idPartidoToShow before the partido
		// scene loads.
		App.idPartidoToShow = int.Parse(partido.id_partido);
		Application.LoadLevel("partido");

		Tracker.trackGUI("NewHome", "Ver Partido", 1);
	}

 	public void ButtonTeam1() {
 		// An empty or "0" team ID opens nothing.
 		if(partido.id_equipo_a != "" && partido.id_equipo_a != "0")
 			App.web.showScreen(UserConnection.StrikerUrl+ "equipo.php?id=" + partido.id_equipo_a);
 	}
 	public void ButtonTeam2() {
 		if(partido.id_equipo_b != "" && partido.id_equipo_b != "0")
 			App.web.showScreen(UserConnection.StrikerUrl+ "equipo.php?id=" + partido.id_equipo_b);
 	}
}
