using UnityEngine;

/// <summary>
/// Plain string holder for one incoming request's id, sender, type, time and picture.
/// </summary>
public class FBrequest {
		
		public string id; 
	   	public string from_id; 
	    public string from_name;
		public string type;
		public string when;
		public string picture;
		
		public FBrequest () {
		
		}
		
}
