/*
 * Holds one turn's snapshot: 22 player elements, one ball and 3 referee elements, all created in
 * the constructor, plus four integer audio and volume fields.
 */
using UnityEngine;

public class CDatosTurno 
{
	public CElemento[] jugadores = new CElemento[22];
	public CElemento balon;
	public CElemento[] arbitros = new CElemento[3];
	public int audio1;
	public int audio2;
	public int volumen1;
	public int volumen2;
	public CDatosTurno()
	{
        for (int i = 0; i < 22; i++)
        {
            jugadores[i] = new CElemento();
        }

        balon = new CElemento();
        for (int i = 0; i < 3; i++)
        {
            arbitros[i] = new CElemento();
        }
	}
}
