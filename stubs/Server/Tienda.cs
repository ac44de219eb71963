// Stand-in for the game server's store pages: spending gold balls (comprarOros.php), free balls (plus/getapp.php) and the daily challenge (daily_challenge.php).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Tienda
	{
		// The same secret as the client's Store.secretKey: getapp's h is md5(t_c_r_secret).
		const string SECRETO = "SECRET_KEY_PLACEHOLDER";
		const int PARTIDOS_DIA = 5;

		/// <summary>The price in balls of an action that is not priced by the list alone (by the time left of a building...); other parts of the game add theirs.</summary>
		public static readonly Dictionary<string, Func<Usuario, IQueryCollection, int>> precios = new Dictionary<string, Func<Usuario, IQueryCollection, int>>();
		/// <summary>What a paid action does besides taking the balls (run under the user's lock); other parts of the game add theirs.</summary>
		public static readonly Dictionary<string, Action<Usuario, IQueryCollection>> efectos = new Dictionary<string, Action<Usuario, IQueryCollection>>();

		// Rivals of the daily challenge: team id, team, manager, average.
		static readonly string[][] RIVALES = {
			new[] { "301", "Deportivo Norte", "Nico", "55" }, new[] { "302", "Real Sierra", "Marta", "63" },
			new[] { "303", "Club Puerto", "Leo", "70" }, new[] { "304", "Atletico Valle", "Sara", "58" },
			new[] { "305", "Union Rio", "Pau", "66" }, new[] { "306", "Sporting Llano", "Ana", "61" },
		};

		static readonly HashSet<string> codigosUsados = new HashSet<string>();
		static readonly Dictionary<long, string> dias = new Dictionary<long, string>();
		// The rival each user was offered last: a change of rival gives another one.
		static readonly Dictionary<long, string> ofrecidos = new Dictionary<long, string>();
		static readonly Random azar = new Random();

		public static void Mapear(WebApplication app, Juego juego)
		{
			// {error:0} paid (the new balance is pushed as oros), {error:2} not enough balls, {error:1,msg}.
			app.MapGet("/comprarOros.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IQueryCollection q = ctx.Request.Query;
				string id = q["id"];
				JsonObject prod = null;
				foreach (JsonNode p in (JsonArray)juego.lista["v"])
					if ((string)p["id"] == id) prod = (JsonObject)p;
				if (q["confirm"] != "OK" || prod == null) return Json(Juego.Error("This item is not for sale"));
				lock (u)
				{
					int precio = precios.ContainsKey(id) ? precios[id](u, q) : Precio(juego, prod, u);
					int oros = (int)Num(u.valores["oros"]);
					if (oros < precio) return Json("{\"error\":2}");
					u.Cambiar("oros", oros - precio);
					if (efectos.ContainsKey(id)) efectos[id](u, q);
				}
				return Json("{\"error\":0}");
			});

			// Free balls the client grants (t=app, app-video), signed with the shared secret; each code r pays once.
			app.MapGet("/plus/getapp.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IQueryCollection q = ctx.Request.Query;
				string t = q["t"], c = q["c"], r = q["r"];
				int cantidad;
				if ((t != "app" && t != "app-video") || !int.TryParse(c, out cantidad) || cantidad <= 0 || string.IsNullOrEmpty(r)
					|| q["h"] != Juego.Md5(t + "_" + c + "_" + r + "_" + SECRETO))
					return Json(Juego.Error("Bad request"));
				lock (codigosUsados)
				{
					if (!codigosUsados.Add(u.id + ":" + r)) return Json(Juego.Error("Already given"));
				}
				lock (u) u.Cambiar("oros", (int)Num(u.valores["oros"]) + cantidad);
				return Json("{\"error\":0}");
			});

			app.MapGet("/daily_challenge.php", (HttpContext ctx) => Reto(juego, ctx, ctx.Request.Query["a"]));
			app.MapPost("/daily_challenge.php", (HttpContext ctx) => Reto(juego, ctx, ctx.Request.ReadFormAsync().Result["a"]));
		}

		static IResult Json(string s)
		{
			return Results.Text(s, "application/json");
		}

		/// <summary>The list's tier for the product (its first level, 25 with none), halved for supporters and in promotion 3.</summary>
		static int Precio(Juego juego, JsonObject prod, Usuario u)
		{
			JsonArray tiers = (JsonArray)juego.lista["t"];
			string ni = (string)prod["ni"];
			int nivel = string.IsNullOrEmpty(ni) ? 25 : int.Parse(ni.Split(',')[0]);
			int precio = (int)Num(tiers[Math.Clamp(nivel, 0, tiers.Count - 1)]);
			if (Num(u.valores["finSimpatizante"]) > DateTimeOffset.UtcNow.ToUnixTimeSeconds()) precio /= 2;
			if (Num(juego.lista["promo"]) == 3) precio = Math.Max(1, precio / 2);
			return precio;
		}

		/// <summary>
		/// a=ge a rival {equipo:{...}} (numbers as strings, prob a number); a=jp (POST) keeps a played
		/// match and pushes dailyChallenge; a=pp the three rewards {t1,t2,t3}; a=rp&amp;t= pays one of them
		/// once a day and pushes dailyPay as a string. {err:1,msg} when the day does not allow it.
		/// </summary>
		static IResult Reto(Juego juego, HttpContext ctx, string a)
		{
			Usuario u = juego.PorCookie(ctx.Request);
			if (u == null) return Results.StatusCode(401);
			lock (u)
			{
				NuevoDia(u);
				JsonArray partidos = (JsonArray)u.valores["dailyChallenge"];
				if (a == "ge")
				{
					if (partidos.Count >= PARTIDOS_DIA) return Json(ErrorReto("You have played today's five matches"));
					List<string[]> libres = new List<string[]>();
					foreach (string[] r in RIVALES)
					{
						bool jugado = false;
						foreach (JsonNode p in partidos) jugado |= p["ide"].ToString() == r[0];
						if (!jugado) libres.Add(r);
					}
					string[] rival;
					lock (ofrecidos)
					{
						string ultimo;
						if (libres.Count > 1 && ofrecidos.TryGetValue(u.id, out ultimo)) libres.RemoveAll(r => r[0] == ultimo);
						rival = libres[azar.Next(libres.Count)];
						ofrecidos[u.id] = rival[0];
					}
					int mymedia = int.Parse((string)u.valores["equipo"]["media"]);
					JsonObject e = new JsonObject();
					e["id_equipo"] = rival[0];
					e["nombre"] = rival[1];
					e["camiseta"] = Base(ctx) + "camiseta_equipo.php?id=" + rival[0] + "&tipo=2";
					e["user_alias"] = rival[2];
					e["user_id"] = (2000 + int.Parse(rival[0])).ToString();
					e["user_foto"] = "";
					e["media"] = rival[3];
					e["mymedia"] = mymedia.ToString();
					e["prob"] = Math.Clamp(50 + (mymedia - int.Parse(rival[3])) * 3, 5, 95);
					JsonObject res = new JsonObject();
					res["err"] = 0;
					res["equipo"] = e;
					return Json(res.ToJsonString(Juego.JSON));
				}
				if (a == "jp")
				{
					IFormCollection f = ctx.Request.ReadFormAsync().Result;
					int ide, win;
					string[] goles = ((string)f["res"] ?? "").Split('-');
					if (partidos.Count >= PARTIDOS_DIA || !int.TryParse(f["ide"], out ide) || !int.TryParse(f["win"], out win) || goles.Length != 2)
						return Json(ErrorReto("No match to keep"));
					JsonObject m = new JsonObject();
					m["cami"] = Base(ctx) + "camiseta_equipo.php?id=" + ide + "&tipo=2";
					m["ide"] = ide;
					m["res"] = (string)f["res"];
					m["win"] = win;
					JsonArray nuevos = (JsonArray)partidos.DeepClone();
					nuevos.Add(m);
					u.Cambiar("dailyChallenge", nuevos);
					return Json("{\"err\":0}");
				}
				if (partidos.Count < PARTIDOS_DIA) return Json(ErrorReto("Play today's five matches first"));
				int victorias = 0;
				foreach (JsonNode p in partidos) victorias += (int)p["win"];
				int[] premios = { 3 + 2 * victorias, 20000 + 20000 * victorias, 5 + 5 * victorias };
				if (a == "pp")
					return Json("{\"err\":0,\"t1\":" + premios[0] + ",\"t2\":" + premios[1] + ",\"t3\":" + premios[2] + "}");
				int t;
				if (a != "rp" || !int.TryParse(ctx.Request.Query["t"], out t) || t < 1 || t > 3) return Json(ErrorReto("Choose a reward"));
				if (u.valores["dailyPay"].ToString() != "0") return Json(ErrorReto("Today's reward is paid"));
				int premio = premios[t - 1];
				if (ctx.Request.Query["issocial"] == "1") premio += Math.Max(1, premio * 15 / 100);
				// The session has no energy to credit (t=3).
				if (t == 1) u.Cambiar("oros", (int)Num(u.valores["oros"]) + premio);
				if (t == 2) u.Cambiar("dinero", Num(u.valores["dinero"]) + premio);
				u.Cambiar("dailyPay", "1");
				return Json("{\"err\":0}");
			}
		}

		/// <summary>A number of the session, whether it is kept as a JSON number or a numeric string.</summary>
		static double Num(JsonNode n)
		{
			double d;
			return n != null && double.TryParse(n.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		static string ErrorReto(string msg)
		{
			JsonObject o = new JsonObject();
			o["err"] = 1;
			o["msg"] = msg;
			return o.ToJsonString(Juego.JSON);
		}

		/// <summary>A new day (UTC) starts with no matches and the reward unpaid.</summary>
		static void NuevoDia(Usuario u)
		{
			string hoy = DateTime.UtcNow.ToString("yyyy-MM-dd");
			string dia;
			lock (dias)
			{
				bool conocido = dias.TryGetValue(u.id, out dia);
				dias[u.id] = hoy;
				if (!conocido || dia == hoy) return;
			}
			u.Cambiar("dailyChallenge", new JsonArray());
			u.Cambiar("dailyPay", "0");
		}

		static string Base(HttpContext ctx)
		{
			return "http://" + ctx.Request.Host.Value + "/";
		}
	}
}
