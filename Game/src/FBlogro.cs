/*
 * Holds one item's id, title, link, description and image, plus the instance id and the like and
 * comment counts that achieve records. achieved() becomes true once achieve has set a non-empty
 * instance id.
 */
using UnityEngine;

public class FBlogro {
		
		public string id;
		public string title; 
		public string url;
		public string description; 
		public string image_url; 
		public int likes;
		public int comments;
		
		public string instance_id = string.Empty;
		
		public FBlogro(string i, string ti, string ur, string de, string iu, string po) {
			
			id = i;
			title = ti;
			url = ur;
			description = de;
			image_url = iu;
			
		}
		
		public void achieve (string ii, string li, string co) {
		
			instance_id = ii;
			likes = int.Parse(li);
			comments = int.Parse(co);
		}
		
		public bool achieved () {
		
			return (instance_id != string.Empty);
		}
}
