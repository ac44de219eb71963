/*
 * Holds the server state of one builder slot, parsed from JSON, plus its position number in the
 * client.
 */
using System.Collections;

public class Constructor {
    
    public string edificio; // : 0,
    public bool en_obras; // : 0,
    public string fin; // : "0000-00-00"

    public static int[] coste_constructor = new int[]{ 0, 100, 200};

    //app propiedades
    public int numero;

    public Constructor(Hashtable json, int num){
        edificio = (string)SBT.parseShitData(json["edificio"], "string");
        en_obras = (bool)SBT.parseShitData(json["en_obras"], "bool");
        fin = (string)SBT.parseShitData(json["fin"], "string");
        numero = num;
    }

	//app funciones
	public void limpiar(){
        // Returns the slot to idle; Edifici.Update calls it when a construction timer runs out.
        edificio = "NADA";
        en_obras = false;
        fin = "0000-00-00";
    }

}
