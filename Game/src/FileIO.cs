/*
 * Saves, reads and deletes raw byte files under Application.persistentDataPath. Each file name is
 * joined to that folder with "/".
 */
using System.IO;
using UnityEngine;

public class FileIO {

	public static void savePersistentAsset (string file, byte[] bytes){
		// The folder is created before writing because WriteAllBytes does not create missing
		// directories.
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllBytes(Application.persistentDataPath + "/" + file, bytes );
	}
	
	/// <summary>
	/// Returns null for a missing file, so callers must check for null before using the bytes.
	/// </summary>
	public static byte[] readBytesFromPersistentPath(string file){
		if ( File.Exists ( Application.persistentDataPath + "/" + file)){
			return File.ReadAllBytes(Application.persistentDataPath + "/" + file);
		}
		return null;
	}
	
	public static void deletePersistentFile(string file){
		if ( File.Exists ( Application.persistentDataPath + "/" + file)){
			File.Delete( Application.persistentDataPath + "/" + file);
		}
	}
	
}
