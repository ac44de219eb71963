// Stand-in for the game server's accounts and shared data: users kept in memory, the session template and the price list of data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public class Juego
	{
		public const string COOKIE = "SM2SES";
		// The same secret as the client's Store.secretKey: getlista's h is md5(t + v + secret).
		const string SECRETO = "SECRET_KEY_PLACEHOLDER";
		const string EQUIPO_PLANTILLA = "245";
		// Plain text in the answers ("<a ...>", "&euro;", accents), not \u escapes.
		public static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly JsonObject plantilla;
		/// <summary>The price list of data/lista.json (a test may set its promo, or an h of its own).</summary>
		public readonly JsonObject lista;
		readonly List<Usuario> usuarios = new List<Usuario>();
		readonly Dictionary<string, Usuario> sesiones = new Dictionary<string, Usuario>();
		long siguienteId = 1001;

		public Juego(string carpeta)
		{
			plantilla = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(carpeta, "sesion.json")))["valores"];
			lista = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(carpeta, "lista.json")));
		}

		public static string Error(string msg)
		{
			JsonObject o = new JsonObject();
			o["error"] = 1;
			o["msg"] = msg;
			return o.ToJsonString(JSON);
		}

		public Usuario Buscar(string id, string ses)
		{
			lock (usuarios)
			{
				foreach (Usuario u in usuarios)
					if (u.id.ToString() == id && u.ses == ses) return u;
				return null;
			}
		}

		public Usuario BuscarSocial(string tipo, string uid)
		{
			lock (usuarios)
			{
				foreach (Usuario u in usuarios)
					if ((u.tipo == tipo && u.uid == uid) || (u.enlaces.ContainsKey(tipo) && u.enlaces[tipo] == uid)) return u;
				return null;
			}
		}

		/// <summary>A user for the id with this alias and a team of its own, from the session template.</summary>
		public Usuario Registrar(string tipo, string uid, string alias, out string error)
		{
			error = null;
			alias = (alias ?? "").Trim();
			if (string.IsNullOrEmpty(tipo) || string.IsNullOrEmpty(uid))
			{
				error = "No account to register";
				return null;
			}
			lock (usuarios)
			{
				Usuario existente = BuscarSocial(tipo, uid);
				if (existente != null) return existente;
				if (alias == "")
				{
					error = "Write an alias to play";
					return null;
				}
				foreach (Usuario otro in usuarios)
				{
					if (string.Equals(otro.alias, alias, StringComparison.OrdinalIgnoreCase))
					{
						error = "That alias is taken, choose another one";
						return null;
					}
				}
				long id = siguienteId++;
				JsonObject valores = (JsonObject)plantilla.DeepClone();
				string equipo = (id - 1000 + 244).ToString();
				CambiarEquipo(valores, equipo);
				valores["id_usuario"] = id.ToString();
				valores["usuario_alias"] = alias;
				long ahora = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				if (valores["proximo_partido"] is JsonObject) valores["proximo_partido"]["fecha"] = (ahora / 3600 + 48) * 3600;
				if (valores["ultimo_partido"] is JsonObject) valores["ultimo_partido"]["fecha"] = (ahora / 3600 - 24) * 3600;
				if (valores["misiones"] is JsonArray)
					foreach (JsonNode m in (JsonArray)valores["misiones"]) m["fecha"] = ahora;
				Usuario u = new Usuario(id, Aleatorio(), tipo, uid, alias, valores);
				usuarios.Add(u);
				u.nuevo = 2;
				return u;
			}
		}

		/// <summary>
		/// A new user's polls: the tutorial was played before the registration (a guest registers once
		/// it is), so the first poll pushes its popup, after the first screens, and the client shows it
		/// on the next home or city screen; once it is answered, the last match's, if the team won it.
		/// </summary>
		public void Bienvenida(Usuario u)
		{
			lock (u)
			{
				if (u.nuevo == 2)
				{
					u.nuevo = 1;
					u.DarSocial(3, "Tutorial completed", "You are ready to manage " + u.valores["nombre_equipo"] + ".", 5, "[]");
					return;
				}
				if (u.nuevo != 1 || ((JsonArray)u.valores["socials"]).Count > 0) return;
				u.nuevo = 0;
				JsonObject ultimo = u.valores["ultimo_partido"] as JsonObject;
				if (ultimo == null) return;
				bool local = ultimo["id_equipo_a"].ToString() == u.valores["id_equipo"].ToString();
				int a = int.Parse(ultimo["goles_equipo_a"].ToString()), b = int.Parse(ultimo["goles_equipo_b"].ToString());
				if (local ? a <= b : b <= a) return;
				JsonArray payload = new JsonArray(ultimo[local ? "nombre_equipo_b" : "nombre_equipo_a"].ToString(), a + "-" + b, "", "", ultimo["id_equipo_a"].ToString(), ultimo["id_equipo_b"].ToString());
				u.DarSocial(1, "Victory!", ultimo["nombre_equipo_a"] + " " + a + "-" + b + " " + ultimo["nombre_equipo_b"], 0, payload.ToJsonString(JSON));
			}
		}

		/// <summary>A new session cookie for the user; the previous one stops being valid.</summary>
		public string AbrirSesion(Usuario u)
		{
			string cookie = Aleatorio();
			lock (usuarios)
			{
				List<string> viejas = new List<string>();
				foreach (KeyValuePair<string, Usuario> s in sesiones)
					if (s.Value == u) viejas.Add(s.Key);
				foreach (string k in viejas) sesiones.Remove(k);
				sesiones[cookie] = u;
			}
			u.NuevaSesion(cookie);
			return cookie;
		}

		public Usuario PorCookie(HttpRequest req)
		{
			string cookie = req.Cookies[COOKIE];
			if (cookie == null) return null;
			lock (usuarios)
			{
				Usuario u;
				return sesiones.TryGetValue(cookie, out u) ? u : null;
			}
		}

		/// <summary>
		/// {"valores":{...}}: the user's state with the clock of now and the shirt URLs on this host.
		/// </summary>
		public string Sesion(Usuario u, string baseUrl)
		{
			lock (u)
			{
				JsonObject valores = (JsonObject)u.valores.DeepClone();
				valores["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				valores["str_ses"] = u.cookie;
				valores["str_sesion"] = u.ses;
				foreach (string clave in new string[] { "proximo_partido", "ultimo_partido" })
				{
					JsonObject p = valores[clave] as JsonObject;
					if (p == null) continue;
					p["camiseta_a"] = baseUrl + "camiseta_equipo.php?id=" + p["id_equipo_a"] + "&tipo=2";
					p["camiseta_b"] = baseUrl + "camiseta_equipo.php?id=" + p["id_equipo_b"] + "&tipo=2";
				}
				JsonObject res = new JsonObject();
				res["valores"] = valores;
				return res.ToJsonString(JSON);
			}
		}

		/// <summary>
		/// Base64 of {h, t, v, it, promo}: t and v are JSON texts (the tiers and the products), h is
		/// the lowercase hex MD5 of t + v + the secret, as Store.downloadNewProductsList checks it.
		/// </summary>
		public string Lista()
		{
			string t = lista["t"].ToJsonString(JSON);
			string v = lista["v"].ToJsonString(JSON);
			JsonObject o = new JsonObject();
			// A list that carries an h of its own (a tampered list) is served with it.
			o["h"] = lista.ContainsKey("h") ? lista["h"].DeepClone() : Md5(t + v + SECRETO);
			o["t"] = t;
			o["v"] = v;
			o["it"] = lista["it"].DeepClone();
			o["promo"] = lista["promo"].DeepClone();
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(o.ToJsonString(JSON)));
		}

		public static string Md5(string s)
		{
			byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(s));
			return Convert.ToHexString(h).ToLowerInvariant();
		}

		static string Aleatorio()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		/// <summary>The template's team id becomes the user's wherever a team id holds it.</summary>
		static void CambiarEquipo(JsonNode n, string equipo)
		{
			JsonObject o = n as JsonObject;
			if (o != null)
			{
				List<string> claves = new List<string>();
				foreach (KeyValuePair<string, JsonNode> kv in o) claves.Add(kv.Key);
				foreach (string k in claves)
				{
					JsonNode v = o[k];
					bool esEquipo = k == "id_equipo" || k == "id_equipo_a" || k == "id_equipo_b" || (k == "id" && o.ContainsKey("liga"));
					if (esEquipo && v is JsonValue && v.ToString() == EQUIPO_PLANTILLA)
					{
						if (v.GetValueKind() == JsonValueKind.String) o[k] = equipo;
						else o[k] = long.Parse(equipo);
					}
					else if (v != null)
					{
						CambiarEquipo(v, equipo);
					}
				}
			}
			JsonArray a = n as JsonArray;
			if (a != null)
				foreach (JsonNode v in a)
					if (v != null) CambiarEquipo(v, equipo);
		}
	}
}
