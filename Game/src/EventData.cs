/*
 * Turns a match's event list into a static array of CDEventData and answers lookups by turn or by
 * type. The text comes from the bundled Unity resource "tutorial/eventos" in tutorial mode;
 * otherwise WebClient downloads it asynchronously with credentials read from environment
 * variables. loadEvents blocks on an AutoResetEvent until the completion handler stores the text
 * in a shared static field, then hands it to parseText. All state is static, so each load replaces
 * the previous events, and the query methods return null until a parse has filled the array.
 */
using System;
using System.Collections;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using System.Threading;

public class EventData {

	/// <summary>
	/// One event at a given turn; jugadorID2, dorsal1 and dorsal2 stay -1 unless addEvent fills
	/// them for a SUBSTITUCIO_IN.
	/// </summary>
	public class CDEventData
	{
		public int turno;
		public EVENT_TYPE eventTipo;
		public int jugadorID;
		public int equipoID;
		public int jugadorID2;
		public int dorsal1;
		public int dorsal2;
		
		
		
		public CDEventData(int _turno, int _eventTipo, int _jugadorID, int _equipoID) {
			
			turno = _turno;
			jugadorID = _jugadorID;
			equipoID = _equipoID;
			// Enum.ToObject also accepts codes missing from EVENT_TYPE; the value keeps its raw
			// number and matches no named case.
			eventTipo = (EVENT_TYPE)Enum.ToObject(typeof(EVENT_TYPE), _eventTipo);
			jugadorID2 = -1;
			dorsal1 = -1;
			dorsal2 = -1;
			
		}
		
		/// <summary>
		/// The numbers are the codes read from the event text, and the declaration order does not
		/// follow them, so only the numeric values matter.
		/// </summary>
		public enum EVENT_TYPE {
			
			GOL = 1,
			GOL_EN_PROPIA = 33,
			FALTA = 2,
			TARGET_GROGA = 3,
			TARAGETA_VERMELLA = 4,
			LESIO = 5,
			FORA_DE_JOC = 6,
			SUBSTITUCIO_OUT = 7,
			SUBSTITUCIO_IN = 8,
			PARTIT_SUSPES = 9,
			JUGADOR_EXPULSAT = 10,
			TEXT = 11,
			CORNER = 13,
			SAQUE_DE_PORTERIA = 14,
			FALLAT_TIR_A_PORTERIA = 23,
			PARADA_PORTER = 31,
			SAQUE_BANDA = 34,
			PENALTI = 15,
			FALLA_PENALTI = 21,
			PORTER_PARA_PENALTI = 22,
			FADE_TO_BLACK = 16,
			ADSD = 17,
			RETRANSMISSIO_PARTIT = 12,
			MITJA_PART = 18,
			FINAL_PARTIT = 19,
			DESEMPAT_A_PENALTIS = 20,
			EQUIP_MOLT_SUPERIOR = 24,
			EQUIPS_IGUALATS = 25,
			PARTIT_AMISTOS = 30,
			EQUIP_GUANYA_DE_MOLT = 26,
			EQUIP_GUANYA_PER_LA_MINIMA = 27,
			PARTIT_ESTA_EMPATAT = 28,
			EQUIPS_EMPATEN_PARTIT_DE_COPA = 29,
			GUANYA_DE_DOS = 32,
			CANVI_TACTIC = 35,
			SEGONA_GROGA = 41,
			CANVI_DE_TACTICA = 42,
			CANVI_DE_FORMACIO = 43,
			FINA_FINAL = 40
			
		}
	}
	
	private static long chunkBytesDownloaded;
	private static string text;
	private static AutoResetEvent waiter;

	public static bool eventsLoaded = false;


	private static CDEventData[] events = null;
	
	private static void progressChanged(object sender, DownloadProgressChangedEventArgs e) {
		chunkBytesDownloaded += e.BytesReceived;
		float bytes = float.Parse(chunkBytesDownloaded.ToString());
		float total = float.Parse(e.TotalBytesToReceive.ToString());
		float progressPercentage = bytes / total * 100;
	}
	
	/// <summary>
	/// Stores the text only on a successful, non-cancelled download; on failure text stays empty,
	/// which loadEvents reads as a failed load.
	/// </summary>
	private static void eventsDownloaded(object sender, DownloadStringCompletedEventArgs e) {
		WebClient webClient = (WebClient)sender;
		try {
			if (!e.Cancelled && e.Error == null) {
				text = e.Result;
			} else {
				Slog.Log("Error downloading events! " + e.Error.Message);
			}
		} finally {
			// Signalling in finally wakes the thread blocked in loadEvents whether the download
			// succeeded or not.
			waiter.Set();
			webClient.CancelAsync();
		}
	}

	public static bool loadEvents (string url, bool isTutorial) {

		// Clearing all shared state first means a failed load leaves no events from an earlier
		// match behind.
		events = null;
		eventsLoaded = false;
		text = string.Empty;
		chunkBytesDownloaded = 0;
		
		if (isTutorial) {
			Slog.Log("loading events... tutorial/eventos");
			UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("tutorial/eventos", typeof(UnityEngine.TextAsset));
			return parseText ( textAsset.text );
		}
		
		Slog.Log("Downloading events... " + url);

		waiter = new AutoResetEvent(false);
		
		try {
			WebClient client = new WebClient ();
			client.Credentials = new NetworkCredential(Environment.GetEnvironmentVariable("GAME_EVENTS_USER"), Environment.GetEnvironmentVariable("GAME_EVENTS_PASSWORD"));
			Uri uri = new Uri(url);
			
			client.DownloadProgressChanged += progressChanged;
			client.DownloadStringCompleted += eventsDownloaded;
			client.DownloadStringAsync(uri);
			
			// Blocks the calling thread until eventsDownloaded sets the waiter.
			waiter.WaitOne();
			
		} catch (WebException e){
			Slog.Log (e.Message);
			waiter.Set();
			return false;
		}

		if (text == string.Empty) 
			return false;

		return parseText(text);
	}
	
	public static bool parseText (string text) {
	
		// Example: "5#1,10,2;3,7,1" becomes two events at turn 5: a GOL by player 10 of team 2,
		// then a TARGET_GROGA by player 7 of team 1.
		text = text.Replace("\n", "/");
		text = text.Replace(" ", string.Empty);

		string[] substrings = text.Split('/');
		
		if (substrings == null) 								return false;
		if (substrings.Length == 0) 							return false;
		
		// Every event is a piece between '/' and ';', so there are never more events than pieces;
		// the array is cut to the events read at the end.
		events = new CDEventData[text.Split('/', ';').Length];
		
		int i = 0;
		
		foreach (string s in substrings){
			if (s == string.Empty) continue;
			string[] sturno = s.Split('#');
			// Pieces with no '#' hold no turn and are skipped.
			if (sturno.Length < 2) continue;
			int turno = int.Parse ( sturno[0] );
			string secondLevel = sturno[1];
			string[] substrings2 = secondLevel.Split(';');
			if (substrings2.Length > 0){
				foreach (string s2 in substrings2){
					string[] sparams = s2.Split(',');
					// One failing event aborts the whole parse. events then keeps its full
					// unresized length and eventsLoaded stays false; non-numeric fields make
					// int.Parse throw out of this method.
					if (!addEvent(sparams, turno, i++)) return false;
				}
			} else if (substrings2.Length == 0) {
				string[] sparams = secondLevel.Split(',');
				if (!addEvent(sparams, turno, i++)) return false;
			}
					
		}
		
		// Trims the array to the i events actually written, so the lookups never meet empty slots.
		Array.Resize(ref events, i);
		eventsLoaded = true;
		
		return eventsLoaded;
		
	}

	/// <summary>
	/// Needs at least three comma-separated fields (type, player, team) and writes the event into
	/// slot i of the shared array.
	/// </summary>
	private static bool addEvent(string[] s_params, int turno, int i) {
		string s_eventype = s_params[0];
		string s_playerid = s_params[1];
		string s_teamid = s_params[2];
		
		if (s_eventype == null) 								return false;
		if (s_playerid == null) 								return false;
		if (s_teamid == null) 									return false;
		
		events[i] = new CDEventData(turno, int.Parse(s_eventype), int.Parse(s_playerid), int.Parse(s_teamid));
		
		if (events[i].eventTipo == CDEventData.EVENT_TYPE.SUBSTITUCIO_IN 
				&& s_params.Length > 5) {
			events[i].jugadorID2 = int.Parse ( s_params[3]);
			events[i].dorsal1 = int.Parse ( s_params[4]);
			events[i].dorsal2 = int.Parse ( s_params[5]);
		}

		// The final event's turn becomes the match's last turn.
		if (events[i].eventTipo == CDEventData.EVENT_TYPE.FINA_FINAL) {
			Datos.maxTurn = turno;
			Slog.Log ("ultimo turno: "+Datos.maxTurn);
		}
		
		return true;
	}

	/// <summary>
	/// Works in both directions: from 3 to 5 gives turns 3 and 4, and from 5 to 3 gives turns 5 and
	/// 4. Equal bounds match nothing.
	/// </summary>
	public static CDEventData[] getEvents (int from_turno, int to_turno) {
		if (events == null) return null;
		ArrayList res = new ArrayList();
		
		for (int i = 0; i < events.Length; i++) {
			
			if (events[i].turno >= from_turno && events[i].turno < to_turno || events[i].turno <= from_turno && events[i].turno > to_turno) {
				
				res.Add (events[i]);
			}
		}
		
		// An empty match is reported as null, not as an empty array.
		if (res.Count == 0) return null;
		return res.ToArray (typeof(CDEventData)) as CDEventData[];
		
	}
	
	/// <summary>
	/// Returns the first event of that type in file order.
	/// </summary>
	public static CDEventData getEventWithType (CDEventData.EVENT_TYPE type) {
		if (events == null) return null;

		for (int i = 0; i < events.Length; i++) {
			
			if (events[i].eventTipo == type) {
				return events[i];
			}
		}
		return null;
	}
	
	public static CDEventData[] getEvents (int turno) {
		if (events == null) return null;
		ArrayList res = new ArrayList();
		
		for (int i = 0; i < events.Length; i++) {
			
			if (events[i].turno == turno) {
				
				res.Add (events[i]);
			}
		}
		
		if (res.Count == 0) return null;
		return res.ToArray (typeof(CDEventData)) as CDEventData[];
		
	}
	
	/// <summary>
	/// Returns the shared array itself, so changes to it alter what later lookups see.
	/// </summary>
	public static CDEventData[] getEvents() {
		return events;
		
	}

	
	
}
