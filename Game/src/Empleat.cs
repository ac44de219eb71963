/*
 * Parses one staff member of a building from a JSON table whose numeric fields arrive as strings,
 * together with the warnings attached to them. A null table gives an empty object, and a table
 * without id_empleado gives a vacant slot with only its type and no warnings. A static table maps
 * type codes to text keys.
 */
using System.Collections;
using System.Collections.Generic;

public class Empleat {
	public int calidad;//: "0",
	public string cara;//: "imagenes/Cara_1_...",
	public string foto;//: "imagenes/Foto_1_...",
	public int	  id_empleado;//: "123",
	public int	  id_equipo;//: "1",
	public int	  nivel;//: "1",
	public string nombre;
	public double tipo;//: "Secretario Técnico",
	public string ultima_accion;//: "2011-11-29 09:48:31"
	public Aviso[] avisos;//: [ ] //array con todos los mensajardos :D (entrenamientos, mejoras de instalaciones, lesiones)

	public static Dictionary<string, string> empleadoTipo;

	//constructor
	public Empleat(Hashtable valores){
		// With a null table avisos stays null, which updateDisplay checks before counting
		// warnings.
		if (valores == null)
			return;

		tipo = (double)valores["tipo"];
		// Vacant slot: id_empleado stays 0, which fireAction treats as vacant because it is below
		// 1.
		if (!valores.ContainsKey("id_empleado")){
			avisos = new Aviso[0];
			return;
		}
			
		calidad = int.Parse((string)valores["calidad"]);
		cara = (string)valores["cara"];
		foto = (string)valores["foto"];
		id_empleado = int.Parse((string)valores["id_empleado"]);
		id_equipo = int.Parse((string)valores["id_equipo"]);
		nivel = int.Parse((string)valores["nivel"]);
		nombre = UserConnection.DecodeHtmlChars((string)valores["nombre"]);
		ultima_accion = (string)valores["ultima_accion"];

		// Every warning entry becomes an Aviso, in server order.
		ArrayList avisosH = (ArrayList)valores["avisos"];
		avisos = new Aviso[avisosH.Count];
		for (int i = 0; i < avisosH.Count; ++i){ avisos[i] = new Aviso((Hashtable)avisosH[i]); } //building esas alertitas.
	}

    /// <summary>
    /// Fills the code-to-key table once, before the type is first used; the codes run from "1" to
    /// "12".
    /// </summary>
    static Empleat() {
        Dictionary<string, string> tipos = new Dictionary<string, string>();
        tipos.Add("1", "SECRETARIO_TECNICO");
        tipos.Add("2", "OJEADOR");
        tipos.Add("3", "FISIOTERAPEUTA");
        tipos.Add("4", "PSICOLOGO");
        tipos.Add("5", "ENTRENADOR");
        tipos.Add("6", "ENTERNADOR_JUVENILES");
        tipos.Add("7", "MEDICO");
        tipos.Add("8", "FINANCIERO");
        tipos.Add("9", "COCINERO");
        tipos.Add("10", "COMERCIAL");
        tipos.Add("11", "ENCARGADO_MANTENIMIENTO");
        tipos.Add("12", "APARCACOCHES");
        empleadoTipo = tipos;
    }
}
