/*
 * Performs blocking HTTP GET requests with a 20-second timeout and returns the body text. Any
 * exception makes it return null. The Set-Cookie header of the first response is kept in a static
 * field and sent as a Cookie header on later requests.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class HTTPRequest{
	
	private static string cookie = null;
	
	public static string getResponse(string url){
		
		try{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
			request.Timeout = 20000;
			
			if(cookie != null){
				// Cookie: xkey=value; ykey=value
				request.Headers.Add("Cookie: "+cookie);
			}

			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			
			// The cookie is captured only while none is stored, so later Set-Cookie headers are
			// never read.
			if (cookie == null) {
				cookie = response.GetResponseHeader("Set-Cookie");
			}
			
			StreamReader reader = new StreamReader(response.GetResponseStream());
			
			string respo = reader.ReadToEnd();
			
			reader.Close();
			response.Close();
			
			return respo;
			
		}catch(Exception){
		}
	
		return null;
	}
}
