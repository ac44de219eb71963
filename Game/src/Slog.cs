/*
 * Static Log, LogError and LogWarning methods accept any object and discard it.
 */
using UnityEngine;

public class Slog{

	public static void Log(object x){
	}
	
	public static void LogError(object x){
	}
	
	public static void LogWarning(object x){
	}
	
}
