/*
 * Builds a notice from a server Hashtable and keeps the link text while removing anchor tags.
 */
using UnityEngine;
using System.Collections;

public class Aviso 
{
	public long id;
	public string text;
	public string button;
	public string facebook;
	
	
	public Aviso(Hashtable valores)
	{
		id = long.Parse((string)valores["id"]);
		text = UserConnection.DecodeHtmlChars ((string)valores["t"]);
		button = (string)valores["b"];
		facebook = (string)valores["uf"];

		// Removes up to ten opening <a…> tags and every "</a>"; a tag without ">" stops the loop.
		for (int ini = text.IndexOf ("<a"), i = 10; ini >= 0 && i > 0; i--) {
			int fin = text.IndexOf (">", ini);
			if (fin < 0) break;
			text = text.Remove(ini, fin-ini+1);
			text = text.Replace("</a>", "");
			ini = text.IndexOf ("<a");
		}
	}
	
	void Update () 
	{
		
	}
}
