// Stand-in for the game server's web sections (a plain page each), chat (chatpost.php), social rewards (home_acciones.php acc=dar_social) and account linking (asociarMobile.php).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Social
	{
		/// <summary>The pages the web view opens (WebController.getUrl, the buildings' and the chat's links).</summary>
		static readonly string[] PAGINAS = {
			"liga", "liga_privada", "resultados", "copa", "proximos_partidos", "partidosamistosos", "ver_subasta",
			"mercado", "cartera", "ojeador", "plantilla", "alineacion", "entrenamiento", "empleados", "tienda",
			"catering", "caja", "estadio", "escuelas", "noticias_periodico", "equipo", "usuario", "mensajes_ver",
			"rankings", "car", "hospital", "estadio_vallas", "estadio_accesorios", "tactica2", "inicio2_avisos",
		};

		const int MAX_MENSAJES = 100;

		public static void Mapear(WebApplication app, Juego juego)
		{
			// A page of the list is plain HTML with its name as title; a route of another part for
			// the same name (a literal path) goes first.
			app.MapGet("/{pagina:regex(^(" + string.Join("|", PAGINAS) + ")$)}.php", (string pagina) => Pagina(pagina));
			app.MapGet("/foros/index.php", () => Pagina("foros"));

			// Each room's last messages (oldest first) and who joined it, to push new ones to.
			Dictionary<string, List<JsonObject>> salas = new Dictionary<string, List<JsonObject>>();
			Dictionary<string, HashSet<Usuario>> oyentes = new Dictionary<string, HashSet<Usuario>>();

			// tipo=entra: the room's backlog, a JSON array (an empty room answers one blank entry,
			// which registers it); tipo=msg: the message goes to everyone in the room through the
			// pushed records, its sender too.
			app.MapGet("/chatpost.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				string tipo = ctx.Request.Query["tipo"];
				string sala = ctx.Request.Query["id_sala"];
				if (string.IsNullOrEmpty(sala)) return Results.BadRequest();
				lock (salas)
				{
					if (!salas.ContainsKey(sala))
					{
						salas[sala] = new List<JsonObject>();
						oyentes[sala] = new HashSet<Usuario>();
					}
					oyentes[sala].Add(u);
					if (tipo == "entra")
					{
						JsonArray a = new JsonArray();
						foreach (JsonObject m in salas[sala]) a.Add(m.DeepClone());
						if (a.Count == 0) a.Add(Mensaje(sala, "", "0", ""));
						return Results.Text(a.ToJsonString(Juego.JSON), "application/json");
					}
					if (tipo == "msg")
					{
						string texto = ctx.Request.Query["m"];
						if (string.IsNullOrEmpty(texto)) return Results.Text("0");
						JsonObject m = Mensaje(sala, texto, u.id.ToString(), u.alias);
						salas[sala].Add(m);
						if (salas[sala].Count > MAX_MENSAJES) salas[sala].RemoveAt(0);
						foreach (Usuario o in oyentes[sala])
						{
							JsonObject v = (JsonObject)m.DeepClone();
							v["tipo"] = "msg";
							o.Enviar("chat", "msg", v);
						}
						return Results.Text("1");
					}
					return Results.BadRequest();
				}
			});

			// The social popups report here whether the story was shared (ok=1: its balls and money
			// are given) or not; either way the social is not offered again.
			app.MapPost("/home_acciones.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IFormCollection f = ctx.Request.ReadFormAsync().Result;
				if (f["acc"] != "dar_social") return Results.BadRequest();
				lock (u)
				{
					JsonArray socials = u.valores["socials"] as JsonArray;
					JsonObject social = null;
					if (socials != null)
						foreach (JsonNode s in socials)
							if (s != null && s["uid"] != null && s["uid"].ToString() == f["uid"]) social = (JsonObject)s;
					if (social == null) return Results.Text("0");
					socials.Remove(social);
					if (f["ok"] == "1")
					{
						u.Cambiar("oros", Numero(u.valores["oros"]) + Numero(social["balones"]));
						u.Cambiar("dinero", Numero(u.valores["dinero"]) + Numero(social["dinero"]));
					}
					return Results.Text("1");
				}
			});

			// Links the signed-in account to a Facebook (fid) or Google (gid) id, so that signing in
			// with it finds this account: "1" when linked, "0" when there was nothing to link.
			app.MapPost("/asociarMobile.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IFormCollection f = ctx.Request.ReadFormAsync().Result;
				if (f["accion"] != "ok" || (string.IsNullOrEmpty(f["fid"]) && string.IsNullOrEmpty(f["gid"]))) return Results.Text("0");
				lock (u)
				{
					if (!string.IsNullOrEmpty(f["fid"])) u.enlaces["fb"] = f["fid"];
					if (!string.IsNullOrEmpty(f["gid"])) u.enlaces["gg"] = f["gid"];
				}
				return Results.Text("1");
			});
		}

		static IResult Pagina(string nombre)
		{
			return Results.Content("<html><head><title>" + nombre + "</title></head><body><h1>" + nombre + "</h1></body></html>", "text/html");
		}

		/// <summary>A chat line as Chat reads it: the user's id as a string.</summary>
		static JsonObject Mensaje(string sala, string texto, string idUsuario, string alias)
		{
			JsonObject usuario = new JsonObject();
			usuario["id"] = idUsuario;
			usuario["alias"] = alias;
			JsonObject s = new JsonObject();
			s["id"] = sala;
			JsonObject m = new JsonObject();
			m["mensaje"] = texto;
			m["usuario"] = usuario;
			m["sala"] = s;
			return m;
		}

		/// <summary>A session number kept as a JSON number or a numeric string.</summary>
		static long Numero(JsonNode n)
		{
			long v;
			return n != null && long.TryParse(n.ToString(), out v) ? v : 0;
		}
	}
}
