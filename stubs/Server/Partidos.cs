// Stand-in for the game server's match pages: the match summary (partido.php), the match files (ficheros/partidos/...), a player's bust (busto_jugador.php) and the team bonus (doprimar.php).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Partidos
	{
		// The matches of data/partidos.json and their files are the template team's (Juego's
		// EQUIPO_PLANTILLA); each user sees them with the team of its own, as in its session.
		const string EQUIPO_PLANTILLA = "245";

		// Bonuses given to a side of a match not yet played: user id and match id, then side a and b.
		static readonly Dictionary<string, int[]> primas = new Dictionary<string, int[]>();

		public static void Mapear(WebApplication app, Juego juego)
		{
			string carpeta = Path.Combine(System.AppContext.BaseDirectory, "data");
			JsonObject partidos = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(carpeta, "partidos.json")));

			// id, info=1: {jugado, suspendido, encurso, partido_visible (strings), primado_a/b, fecha, time,
			// equipo_a/b {id_equipo, nombre, jugadores [{id, val}]}}; {error:1,msg} for a match it does not have.
			app.MapGet("/partido.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				JsonObject p = partidos[(string)ctx.Request.Query["id"] ?? ""] as JsonObject;
				if (p == null) return Json(Juego.Error("This match does not exist"));
				p = (JsonObject)p.DeepClone();
				int[] dadas = Primas(u, (string)p["id_partido"]);
				p["primado_a"] = dadas[0];
				p["primado_b"] = dadas[1];
				return Json(DelUsuario(u, p.ToJsonString(Juego.JSON), "\""));
			});

			app.MapGet("/ficheros/partidos/{a}/{b}/{c}/{fichero}", (HttpContext ctx, string a, string b, string c, string fichero) =>
			{
				string ruta = Path.Combine(carpeta, "ficheros", "partidos", Path.GetFileName(a), Path.GetFileName(b), Path.GetFileName(c), Path.GetFileName(fichero));
				if (!File.Exists(ruta)) return Results.NotFound();
				return Results.Text(DelUsuario(juego.PorCookie(ctx.Request), File.ReadAllText(ruta), "id=\""), "text/xml");
			});

			app.MapGet("/busto_jugador.php", () => Results.File(Path.Combine(carpeta, "img/usuario.png"), "image/png"));

			// p (match), id (team): one more bonus for the user's side of a match not yet played.
			app.MapGet("/doprimar.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				JsonObject p = partidos[(string)ctx.Request.Query["p"] ?? ""] as JsonObject;
				string equipo = Equipo(u);
				if (p == null || (string)p["jugado"] == "1" || (string)ctx.Request.Query["id"] != equipo)
					return Json(Juego.Error("No bonus for this match"));
				int lado = (string)p["equipo_a"]["id_equipo"] == EQUIPO_PLANTILLA ? 0 : (string)p["equipo_b"]["id_equipo"] == EQUIPO_PLANTILLA ? 1 : -1;
				if (lado < 0) return Json(Juego.Error("No bonus for this match"));
				lock (primas) Primas(u, (string)p["id_partido"])[lado]++;
				return Json("{\"error\":0}");
			});
		}

		static int[] Primas(Usuario u, string partido)
		{
			string clave = (u == null ? "" : u.id.ToString()) + ":" + partido;
			lock (primas)
			{
				if (!primas.ContainsKey(clave)) primas[clave] = new int[2];
				return primas[clave];
			}
		}

		static string Equipo(Usuario u)
		{
			lock (u) return u.valores["id_equipo"].ToString();
		}

		/// <summary>The text with the template team's id (after the prefix, in quotes) as the user's team.</summary>
		static string DelUsuario(Usuario u, string texto, string prefijo)
		{
			if (u == null) return texto;
			return texto.Replace(prefijo + EQUIPO_PLANTILLA + "\"", prefijo + Equipo(u) + "\"");
		}

		static IResult Json(string s)
		{
			return Results.Text(s, "application/json");
		}
	}
}
