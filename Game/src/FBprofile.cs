/*
 * Models either the player's own profile, loaded from PlayerPrefs with an empty friends list, or a
 * friend made by FBfriend. For a friend, the stored values are overwritten with the given id, name
 * and score, and the picture address is derived from the id.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBprofile {
		
		public string name; 
	   	public string username; 
	    public string id; 
		public string picture; 
		public Texture2D photo;
		public List<FBprofile> friends;
		public bool isFriend;
		public string score = "0";	
		
		public FBprofile (bool _isFriend) {
			isFriend = _isFriend;
			if (!isFriend) friends = new List<FBprofile>();
			
			id = PlayerPrefs.GetString("user_profile_id", string.Empty);
			name = PlayerPrefs.GetString("user_profile_name", string.Empty);
			username = App.cleanString(name);
			picture = PlayerPrefs.GetString("user_profile_picture", string.Empty);
			
			score = "0";
		}
		
		/// <summary>
		/// The constructor still reads PlayerPrefs here, but every field it sets is then replaced
		/// by the friend's data.
		/// </summary>
		public static FBprofile FBfriend(string i, string n, string s) {
			
			FBprofile f = new FBprofile(true);
			f.id = i;
			f.name = n;
			f.username = App.cleanString(n);
			f.score = s;
			f.picture = "https://graph.facebook.com/"+i+"/picture?width=100&height=100";
			return f;
		}
}
