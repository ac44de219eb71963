/*
 * Holds one social notification built from a server hashtable. Each field passes through
 * SBT.parseShitData with a type hint, and the title and text fields are also HTML-decoded. A null
 * hashtable leaves every field at its default.
 */
using UnityEngine;
using System.Collections;

public class SocialPop {
	
	public string uid;
	public string title;
	public int tipo;
	public string text;
	public int balones;
	public int dinero;
	public string extra;
	
	/// <summary>
	/// Values for tipo; the codes are not contiguous, as 16 is followed by 20 to 23.
	/// </summary>
	public const int SOCIAL_TIPO_PARTIDO_GANADO = 1; 
	public const int SOCIAL_TIPO_CONSTRUCCION_EDIFICIO = 2;
	public const int SOCIAL_TIPO_TUTORIAL_COMPLETADO = 3;
	public const int SOCIAL_TIPO_NUEVO_FICHAJE = 4;
	public const int SOCIAL_TIPO_NUEVA_ESCUELA = 5;
	public const int SOCIAL_TIPO_GANAR_LIGA = 6;
	public const int SOCIAL_TIPO_DERROTA_EN_LIGA = 7;
	public const int SOCIAL_TIPO_GANAR_LIGA_PRIVADA = 8;
	public const int SOCIAL_TIPO_DERROTA_EN_PRIVADA = 9;
	public const int SOCIAL_TIPO_GANAR_COPA = 10;
	public const int SOCIAL_TIPO_ELIMINACION_COPA = 11;
	public const int SOCIAL_TIPO_RETO_DIARIO = 12;
	public const int SOCIAL_TIPO_NUEVO_JUVENIL = 13;
	public const int SOCIAL_TIPO_JUGADOR_VENDIDO = 14;
	public const int SOCIAL_TIPO_ASCENSO_DE_LIGA = 15;
	
	//nuevos
	public const int SOCIAL_TIPO_GANAR_AMISTOSO = 16;
	public const int SOCIAL_TIPO_GOLEADOR = 20;
	public const int SOCIAL_TIPO_RECUPERADOR = 22;
	public const int SOCIAL_TIPO_PASADOR = 21;
	public const int SOCIAL_TIPO_MVP = 23;

	public string fb_title;
	public string fb_text;
	public string fb_image_url;
	public string payload;

	public SocialPop(Hashtable h){
		
		if(h==null) return;

		this.uid = (string) SBT.parseShitData(h["uid"],"string");
		// The int casts unbox, so parseShitData must return a boxed int for the "int" hint or the
		// cast throws.
		this.tipo = (int) SBT.parseShitData(h["tipo"],"int");
		this.title = UserConnection.DecodeHtmlChars((string) SBT.parseShitData(h["title"],"string"));
		this.text = UserConnection.DecodeHtmlChars((string) SBT.parseShitData(h["text"],"string"));

		this.fb_title = UserConnection.DecodeHtmlChars((string) SBT.parseShitData(h["fb_title"],"string"));
		this.fb_text = UserConnection.DecodeHtmlChars((string) SBT.parseShitData(h["fb_text"],"string"));

		// The image URL, extra and payload are stored as parsed, without HTML decoding.
		this.fb_image_url = (string) SBT.parseShitData(h["fb_image_url"],"string");

		this.balones = (int) SBT.parseShitData(h["balones"],"int");
		this.dinero = (int) SBT.parseShitData(h["dinero"],"int");
		this.extra = (string) SBT.parseShitData(h["extra"],"string");
		this.payload = (string) SBT.parseShitData(h["payload"],"string");
	
	}
	

}
