using UnityEngine;

/// <summary>
/// The match viewer's sounds, by the simulator's sound ids (1 body, 2 kick, 4 foul, 5 goal,
/// 6 bounce, 7 post, 8 whistle, 9 net, 10 tackle, 11 boards) with a volume of 0..255. A sound is
/// played once for a turn, however many frames show that turn.
/// </summary>
public class AudioController : MonoBehaviour {

	public const int GOAL = 5;

	public AudioClip[] sonidos = new AudioClip[12];

	int ultimoTurno = -1;
	int[] sonadosTurno = new int[3];
	int numSonados;

	public void playSound(int sound, int turno, int volume) {
		if (sound <= 0 || volume <= 0 || sound >= sonidos.Length) return;
		if (turno != ultimoTurno) {
			ultimoTurno = turno;
			numSonados = 0;
		}
		for (int i = 0; i < numSonados; i++) {
			if (sonadosTurno[i] == sound) return;
		}
		if (numSonados < sonadosTurno.Length) sonadosTurno[numSonados++] = sound;
		if (sonidos[sound] != null) AudioSource.PlayClipAtPoint(sonidos[sound], transform.position, volume / 255f);
	}
}
