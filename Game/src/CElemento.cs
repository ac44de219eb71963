using UnityEngine;

public class CElemento {
	
	public int x;
	public int y;
	public int tipo; //1: jugador/es, 2: portero, 3: balon, 4: arbitros
	public int num;
	/// <summary>
	/// Spanish comments kept: sp 1 walking, 0 still; zz 1 walking, 8 running.
	/// </summary>
	public int sp; //1: anda, 0: quieto
	public int zz; //1: andando, 8: corriendo
	public int en; //1: mostrar, 0-2: detener(balon)
	public int ang;
	public string nombre = string.Empty;
}
