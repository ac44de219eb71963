/*
 * Draws immediate-mode GUI labels and builds font styles scaled to an 800-pixel-wide reference
 * screen. The sizes come from fs * 0.8 * Screen.width / 800. For example, fs 20 on a 1600-wide
 * screen gives 32.
 */
using UnityEngine;

public class GuiStaticFunctions
{
	public static TextAnchor default_anchor = TextAnchor.MiddleCenter;
	public static Color default_color = Color.black;
	public static Color shadowColor = new Color (0, 0, 0, 0.8f);
	
	public static Font font = null;
	
	/// <summary>
	/// showLabel reuses this one Rect on every call instead of allocating a new one.
	/// </summary>
	public static Rect r = new Rect (0, 0, 10, 10);
	
	/// <summary>
	/// When color is false, the text is drawn first in shadowColor at the eight neighbouring
	/// offsets, k pixels away, which outlines it. r is then stepped back to the given position for
	/// the main label. With k = round(Screen.width / 800), a 1600-wide screen uses 2 pixels, and
	/// widths under 400 give 0, so the copies overlap.
	/// </summary>
	public static void showLabel (float x, float y, float w, float h, float fs, string text, bool color, GUIStyle textstyle)
	{
		textstyle.alignment = default_anchor;
		
		r.x = x;
		r.y = y;
		r.width = w;
		r.height = h;
		
		if (color) {
			textstyle.normal.textColor = default_color;
		} else {
			int k = (int)Mathf.Round (Screen.width / 800.0f);
			
			textstyle.normal.textColor = shadowColor;
					
			// Arriba
			r.y -= 1 * k;
			r.x -= 1 * k;
			GUI.Label (r, text, textstyle);
			r.y += 2 * k;
			GUI.Label (r, text, textstyle);
			r.x += 2 * k;
			GUI.Label (r, text, textstyle);
			r.y -= 2 * k;
			GUI.Label (r, text, textstyle);
			r.x -= k;
	
			// Abajo
			r.y += 1 * k;
			r.y -= 1 * k;
			GUI.Label (r, text, textstyle);
			r.y += 2 * k;
			GUI.Label (r, text, textstyle);
			r.y -= k;
			r.x -= 1 * k;
			GUI.Label (r, text, textstyle);
			r.x += 2 * k;
			GUI.Label (r, text, textstyle);
			r.x -= k;
			
			textstyle.normal.textColor = default_color;
		}
		
		GUI.Label (r, text, textstyle);
		
		// Anchor and colour reset after every call, so callers must set them again before each
		// label that needs other values.
		default_anchor = TextAnchor.MiddleCenter;
		default_color = Color.black;
	}
	
	public static int convertFontSize (float fs)
	{
		return (int)Mathf.Round (fs * 0.8f * (Screen.width / 800.0f));
	}
	
	public static GUIStyle getStyle (float fs)
	{
		
		// A new style is built on every call, using the shared font, which stays null until set.
		return new GUIStyle {
			font = font,
			wordWrap = true,
			fontSize = (int)Mathf.Round (fs * 0.8f * (Screen.width / 800.0f))
		};
	}
	
	/// <summary>
	/// Returns the result of UserConnection.DecodeHtmlChars for the given string.
	/// </summary>
	public static string fixEncoding (string origin)
	{
		// Esto lo uso solo por los & que se pidieron cambiar para los caracteres latinos, sino a vuelta por aca.
		origin = UserConnection.DecodeHtmlChars (origin);
		return origin;
	}
}
