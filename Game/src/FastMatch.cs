/*
 * Decides a quick match result against a `Rival`, builds timed goal and miss events for both
 * sides, and posts the score to the server as soon as it is constructed. `updateTimeData` is then
 * called repeatedly with elapsed time. It releases each side's events in order as the simulated
 * minute reaches them and reports when minute 90 is passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class FastMatch {
	public class Rival {
		public int id_equipo;
		public string nombre;
		public string camiseta;
		public string user_alias;
		public double user_id;
		public string user_foto;
		public int media;
		public int mymedia;
		public int prob;
	}
	public class Event {
		public float time;
		public int side;
		public int type;
		public string text;
		public Event(float ti, int si, int ty, string te) {
			time = ti;
			side = si; type = ty; text = te;
		}
	}
	
	const float REAL_TIME = 8f;
	public const float TOTAL_MINUTES = 90f;
	
	public const int TIPO_GOL = 1;
	public const int TIPO_FALLO = 2;
	
	Rival rival;
	bool iwin;
	int golesA, golesB;
	List<Event> eventosA;
	List<Event> eventosB;
	
	float timeCount;
	
	public FastMatch(Rival r) {
		textos = new Hashtable();
		textos[TIPO_GOL] = new string[] { "FASTMATCH_GOL_POR_LA_ESCUADRA", "FASTMATCH_GOLAZO", "FASTMATCH_GOL", "FASTMATCH_GOL2", "FASTMATCH_GOL3" };
		textos[TIPO_FALLO] = new string[] { "FASTMATCH_PALO_FUERA", "FASTMATCH_DESVIADA", "FASTMATCH_PARADON", "FASTMATCH_ROZANDO", "FASTMATCH_FALLO" };
		rival = r;
		simulateMatch();

		Slog.Log(golesA + " - " + golesB);
		
		// The result is sent once from the constructor with no callback, so nothing here waits on
		// or checks the reply.
		WWWForm form = new WWWForm();
		form.AddField("a", "jp");
		form.AddField("ide", rival.id_equipo + "");
		form.AddField("res", golesA + "-" + golesB);
		form.AddField("win", iwin?1:0);
		
		App.connection.postUrl(UserConnection.StrikerUrl + "daily_challenge.php", form, null);
	}
	
	void simulateMatch() {
		if(App.UserAboutToReviewApp()) {
			iwin = true;
		} else {
			float rand = UnityEngine.Random.Range(0, 100);
			//amplifiquem les diferencies de la probabilitat
			if(rival.prob > 50) {
				rival.prob += (100-rival.prob)/3;
			} else if(rival.prob < 50) {
				rival.prob -= rival.prob/3;
			}
			// rand is an integer from 0 to 99, so prob 86 wins on 87 of the 100 values.
			iwin = rival.prob >= rand;
			Slog.Log("simulateMatch, probability to win: " + rand + " / " + rival.prob);
		}
		Slog.Log(App.myCamera.readyToClick);
		
		int diff = rival.mymedia-rival.media;
		int maxGoals = 3;
		if(iwin) {
			if(diff > 5) { maxGoals = 4; }
			if(diff > 10) { maxGoals = 5; }	
		} else {
			if(diff < -5) { maxGoals = 4; }
			if(diff < -10) { maxGoals = 5; }
		}
		
		// The integer `Range` excludes its upper bound, so the margin is 1 to maxGoals-1 and never
		// a draw. For example, extraGoals 1 with tgoals 2 on a win gives 3-1.
		int tgoals = UnityEngine.Random.Range(1, maxGoals);
		int extraGoals = UnityEngine.Random.Range(0,3);
		
		golesA = extraGoals;
		golesB = extraGoals;
		if(iwin) {
			golesA += tgoals;
		} else {
			golesB += tgoals;
		}

		eventosA = new List<Event>();
		eventosB = new List<Event>();
		
		int aMiss = UnityEngine.Random.Range(0,2);
		int bMiss = UnityEngine.Random.Range(0,2);
		int totalAEvents = aMiss+golesA;
		int totalBEvents = bMiss+golesB;
		
		float stepA = TOTAL_MINUTES/(float)totalAEvents;
		float stepB = TOTAL_MINUTES/(float)totalBEvents;
		
		///FALLOS PRIMERO
		int currentStep = 0;
		// The 90 minutes are split into equal windows, one event in each window, so times rise
		// through the list. With 3 events the step is 30, and the windows are 0–30, 30–60 and
		// 60–90. A pending miss is placed on a 49% draw, or is forced once the misses left fill
		// the slots left, so exactly golesA slots become goals. With zero events the step is
		// infinite and the loop does not run.
		for(int i=0 ; i<totalAEvents; ++i) {
			int time = (int)UnityEngine.Random.Range(currentStep, currentStep+stepA);
			int type = TIPO_GOL;
			if(aMiss > 0) {
				if(UnityEngine.Random.Range(0,100) > 50 || aMiss >= totalAEvents-i) {
					type = TIPO_FALLO;
					aMiss--;
				}
			}
			currentStep += (int)stepA;
			
			string[] txts = (string[])textos[type];
			string tx = txts[UnityEngine.Random.Range(0, txts.Length)];
			
			Event evt = new Event(time, 0, type, tx);
			eventosA.Add(evt);
		}
		
		///FALLOS SEGUNDO
		//then the second team
		currentStep = 0;
		for(int i=0 ; i<totalBEvents; ++i) {
			int time = (int)UnityEngine.Random.Range(currentStep, currentStep+stepB);
			int type = TIPO_GOL;
			if(bMiss > 0) {
				if(UnityEngine.Random.Range(0,100) > 50 || bMiss >= totalBEvents-i) {
					type = TIPO_FALLO;
					bMiss--;
				}
			}
			currentStep += (int)stepB;
			
			string[] txts = (string[])textos[type];
			string tx = txts[UnityEngine.Random.Range(0, txts.Length)];
			
			Event evt = new Event(time, 1, type, tx);
			eventosB.Add(evt);
		}
		
		
		
		
		
	}
	
	Hashtable textos;
	Event waitingEventA, waitingEventB;
	
	/// <summary>
	/// Each call moves at most one event per side into a waiting slot and emits it when its minute
	/// is reached. REAL_TIME 8 maps 8 units of accumulated timeInc to 90 minutes, so a timeCount of
	/// 4 gives minute 45.
	/// </summary>
	public Hashtable updateTimeData(float timeInc) {
		if(waitingEventA == null && eventosA.Count > 0) {
			waitingEventA = eventosA[0];
			eventosA.RemoveAt(0);
		}
		if(waitingEventB == null && eventosB.Count > 0) {
			waitingEventB = eventosB[0];
			eventosB.RemoveAt(0);
		}
		
		timeCount += timeInc;
		
		bool gotEventA = false;
		bool gotEventB = false;
		
		float currentMinute = (timeCount/REAL_TIME)*TOTAL_MINUTES;
		if(waitingEventA != null && waitingEventA.time <= currentMinute) {
			gotEventA = true;
		}
		if(waitingEventB != null && waitingEventB.time <= currentMinute) {
			gotEventB = true;
		}
		
		Hashtable data = new Hashtable();
		if(gotEventA) {
			data["eventA"] = waitingEventA;
			waitingEventA = null;
		}
		if(gotEventB) {
			data["eventB"] = waitingEventB;
			waitingEventB = null;
		}
		data["minute"] = (int)currentMinute;
		data["end"] = (currentMinute >= TOTAL_MINUTES);
		
		return data;
	}
	
	public bool won() {
		return iwin;
	}
	
}
