/*
 * Recolours a shirt texture: assignColors stores three colours, and changeShirtColors replaces
 * each pixel by the colour chosen by its strongest red, green or blue channel while keeping its
 * alpha.
 */
using UnityEngine;

public class ShirtColors : MonoBehaviour {

	Color baseMainColor;
	Color baseSideColor1;
	Color baseSideColor2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void assignColors(Color32 color1, Color32 color2, Color32 color3){
		
		baseMainColor		=	color1;
		baseSideColor1		=	color2;
		baseSideColor2		=	color3;
		
	}

	public Texture2D changeShirtColors(Texture2D shirtToEdit){
		int height		=	shirtToEdit.height;
		int width		=	shirtToEdit.width;

		Texture2D effect=Resources.Load("camisetas/effect") as Texture2D;

		// The result is a new texture; the input is only read.
		Texture2D shirtEdited	= new Texture2D(width, height);

		Color colorToDraw	=	Color.blue;

		for (int i = 0; i < height; i++) {
			for (int j = 0; j < width; j++) {

				Color oldColor		= shirtToEdit.GetPixel(j, i);
				Color32 effectColor	= effect.GetPixel(j, i);
				// When the two strongest channels are equal, as in grey or pure yellow, no branch
				// matches and the original pixel is kept.
				if(oldColor.r>oldColor.g&&oldColor.r>oldColor.b){
					colorToDraw=baseMainColor;
					colorToDraw.a=oldColor.a;
				} else if(oldColor.g>oldColor.r&&oldColor.g>oldColor.b){
					colorToDraw=baseSideColor1;
					colorToDraw.a=oldColor.a;
				} else if(oldColor.b>oldColor.r&&oldColor.b>oldColor.g){
					colorToDraw=baseSideColor2;
					colorToDraw.a=oldColor.a;
				} else {
					colorToDraw=oldColor;
				}
			
				shirtEdited.SetPixel(j,i,colorToDraw);				
			}
		}
		shirtEdited.Apply();

		return shirtEdited;
	}
}
