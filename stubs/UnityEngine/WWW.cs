// Stand-in for Unity's WWW and WWWForm: real HTTP GET and POST through HttpClient, to this machine only.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		static int inFlight;

		/// <summary>How many requests are on their way.</summary>
		public static int InFlight { get { return inFlight; } }
		byte[] data = new byte[0];
		public string url;
		public string error;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		/// <summary>POST when there is a body, else GET. A host that is not loopback fails at once, as with no network.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
			{
				error = "Couldn't resolve host name";
				done = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			System.Threading.Interlocked.Increment(ref inFlight);
			client.SendAsync(request).ContinueWith(t =>
			{
				try
				{
					HttpResponseMessage r = t.Result;
					data = r.Content.ReadAsByteArrayAsync().Result;
					foreach (var h in r.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					foreach (var h in r.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = (e.InnerException ?? e).Message;
				}
				done = true;
				System.Threading.Interlocked.Decrement(ref inFlight);
			});
		}

		public bool isDone { get { return done; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }

		/// <summary>A blank texture of the downloaded image's size, 1x1 when it can't be read.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(1, 1);
				t.LoadImage(data);
				return t;
			}
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();
		/// <summary>
		/// Unity's WWWForm.headers already holds the form's Content-Type; in this stub the
		/// dictionary starts empty, and the WWW constructor adds that header itself to any request
		/// with a body.
		/// </summary>
		public Dictionary<string, string> headers = new Dictionary<string, string>();

		public void AddField(string field, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(field)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string field, int value)
		{
			AddField(field, value.ToString());
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}
}
