// Stand-in for the game server's per-user state: the session values a request changes, and the records pushed to the client's poll.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Server
{
	public class Usuario
	{
		public readonly long id;
		public readonly string ses;
		public readonly string tipo;
		public readonly string uid;
		public string alias;
		public string cookie;
		public string notId;
		public string pushToken;
		/// <summary>Popups that Juego.Bienvenida has still to push to a new user: 2 both, 1 the match's, 0 none.</summary>
		public int nuevo;
		/// <summary>Facebook ("fb") and Google ("gg") ids linked to the account (asociarMobile.php).</summary>
		public readonly Dictionary<string, string> enlaces = new Dictionary<string, string>();
		/// <summary>The session's "valores": money, balls, buildings... as the next session answer shows them.</summary>
		public readonly JsonObject valores;

		readonly List<JsonObject> mensajes = new List<JsonObject>();
		long siguienteMensaje = 1;
		long siguienteSocial = 1;

		public Usuario(long id, string ses, string tipo, string uid, string alias, JsonObject valores)
		{
			this.id = id;
			this.ses = ses;
			this.tipo = tipo;
			this.uid = uid;
			this.alias = alias;
			this.valores = valores;
		}

		/// <summary>A new session loads the whole state, so what was waiting for the old one is dropped.</summary>
		public void NuevaSesion(string cookie)
		{
			lock (this)
			{
				this.cookie = cookie;
				mensajes.Clear();
			}
		}

		/// <summary>Changes one session value and pushes it (SBT.updateResource(clave, valor)).</summary>
		public void Cambiar(string clave, JsonNode valor)
		{
			lock (this)
			{
				valores[clave] = valor;
				if (clave == "usuario_alias") alias = valor.ToString();
				Enviar("update", clave, valor == null ? null : valor.DeepClone());
			}
		}

		/// <summary>
		/// A social popup (SocialPop's fields) added to the session's socials and pushed: the client
		/// shows it on the home or the city, then reports it (home_acciones.php dar_social).
		/// </summary>
		public void DarSocial(int tipo, string titulo, string texto, int balones, string payload)
		{
			lock (this)
			{
				JsonObject s = new JsonObject();
				s["uid"] = id + "-" + siguienteSocial++;
				s["tipo"] = tipo;
				s["title"] = titulo;
				s["text"] = texto;
				s["fb_title"] = titulo;
				s["fb_text"] = texto;
				s["fb_image_url"] = "";
				s["balones"] = balones;
				s["dinero"] = 0;
				s["extra"] = "";
				s["payload"] = payload;
				JsonArray socials = (JsonArray)valores["socials"].DeepClone();
				socials.Add(s);
				Cambiar("socials", socials);
			}
		}

		/// <summary>
		/// Queues a record {id, channel, time, tag, text:{t, k, v}}: t "update" goes to
		/// SBT.updateResource(k, v), t "chat" to Chat.receiveUpdate(v).
		/// </summary>
		public void Enviar(string t, string k, JsonNode v)
		{
			lock (this)
			{
				JsonObject texto = new JsonObject();
				texto["t"] = t;
				texto["k"] = k;
				texto["v"] = v;
				JsonObject r = new JsonObject();
				r["id"] = siguienteMensaje++;
				r["channel"] = "u" + id;
				r["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
				r["tag"] = t;
				r["text"] = texto;
				mensajes.Add(r);
			}
		}

		/// <summary>The JSON array of the records after the given id.</summary>
		public string Mensajes(long ultimo)
		{
			lock (this)
			{
				JsonArray a = new JsonArray();
				foreach (JsonObject r in mensajes)
					if ((long)r["id"] > ultimo) a.Add(r.DeepClone());
				return a.ToJsonString(Juego.JSON);
			}
		}
	}
}
