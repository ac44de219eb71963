// Stand-in for the game server's city pages: buildings (home_acciones.php: collect, build, finish, speed up), staff notices (inicio2_avisos.php), the staff page (empleados.php), missions and the stadium remodel (estadio.php).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Ciudad
	{
		// Price and time of the works from level n to n + 1 (the first build is quick).
		static readonly int[] PRECIOS = { 10000, 25000, 60000, 150000, 400000 };
		static readonly int[] TIEMPOS = { 3, 3600, 10800, 43200, 86400 };
		const int NIVEL_MAX = 5;
		// The remodel's costs, as GUIControllerRemodelar shows them: price a seat by stand type, seats a stand, 1.5x a ring, the start of the works.
		static readonly int[] COSTES_GRADA = { 120, 300, 1000, 3000 };
		const int ASIENTOS = 6000;
		const int INICIO_OBRAS = 250000;
		static readonly string[] TIPOS_GRADA = { "pi", "ge", "pr", "vi" };

		public static void Mapear(WebApplication app, Juego juego)
		{
			// Speeding up works costs by the time left (Store.getPrecioBalonesTiempo); once paid, the works are done.
			Tienda.precios["AGILIZAR_EDIFICIO"] = (u, q) =>
			{
				JsonObject e = Edificio(u, q["te"]);
				return e == null ? 0 : PrecioTiempo(Math.Max(0, (long)Num(e["fin_construccion"]) - Ahora()));
			};
			Tienda.efectos["AGILIZAR_EDIFICIO"] = (u, q) =>
			{
				JsonObject e = Edificio(u, q["te"]);
				if (e != null && Num(e["fin_construccion"]) > Ahora()) e["fin_construccion"] = Ahora();
			};

			app.MapGet("/home_acciones.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IQueryCollection q = ctx.Request.Query;
				lock (u)
				{
					switch ((string)q["acc"])
					{
						case "cobrar": return Cobrar(u, q["t"]);
						case "build": return Construir(u, q["t"], q["c"]);
						case "terminar": return Terminar(u, q["t"]);
						case "agilizar": return Agilizar(u, q["t"]);
						case "complete_logro": return CompletarMision(u, q["idm"]);
						case "take_logro": return CobrarMision(u, q["il"]);
						case "deleteMision": return BorrarMision(u, q["mid"]);
						default: return Json(Juego.Error("Unknown action"));
					}
				}
			});

			// accion=borrar deletes a staff notice; accion=redirect is the page the notice leads to.
			app.MapGet("/inicio2_avisos.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				string id = ctx.Request.Query["id"];
				lock (u)
				{
					foreach (JsonArray avisos in Avisos(u))
						foreach (JsonNode a in avisos)
						{
							if ((string)a["id"] != id) continue;
							if (ctx.Request.Query["accion"] == "borrar")
							{
								avisos.Remove(a);
								return Results.Text("1");
							}
							return Pagina("Notice", "<p>" + WebUtility.HtmlEncode(System.Text.RegularExpressions.Regex.Replace((string)a["t"], "<[^>]*>", "")) + "</p>");
						}
				}
				return Results.NotFound();
			});

			// The club's staff by building; abrir_extra=<employee type> is the hiring page of that vacancy.
			app.MapGet("/empleados.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				string extra = ctx.Request.Query["abrir_extra"];
				if (!string.IsNullOrEmpty(extra))
					return Pagina("Hire staff", "<p>Candidates for the vacancy of employee type " + WebUtility.HtmlEncode(extra) + ".</p>");
				StringBuilder s = new StringBuilder("<ul>");
				lock (u)
				{
					foreach (KeyValuePair<string, JsonNode> kv in u.valores)
					{
						if (!kv.Key.StartsWith("home_") || !(kv.Value is JsonObject)) continue;
						for (int n = 1; n <= Num(kv.Value["num_empleados"]) && n <= 2; n++)
						{
							JsonNode emp = kv.Value["empleado" + n];
							string nombre = emp != null && emp["nombre"] != null ? (string)emp["nombre"] : "vacant";
							s.Append("<li>" + WebUtility.HtmlEncode((string)kv.Value["nombre"] + ": " + nombre) + "</li>");
						}
					}
				}
				return Pagina("Staff", s.Append("</ul>").ToString());
			});

			// The planned stands per type and ring (pi0..vi2): {error:0} and the works start, or {error:1,msg}.
			app.MapGet("/estadio.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IQueryCollection q = ctx.Request.Query;
				if (q["accion"] != "incrementos") return Pagina("Stadium", "<p>" + WebUtility.HtmlEncode((string)u.valores["equipo"]["estadio"]) + "</p>");
				int[,] obras = new int[3, 4];
				long coste = INICIO_OBRAS;
				int total = 0;
				for (int r = 0; r < 3; r++)
					for (int t = 0; t < 4; t++)
					{
						int n;
						int.TryParse(q[TIPOS_GRADA[t] + r], out n);
						if (n < 0) return Json(Juego.Error("Those stands cannot be changed"));
						obras[r, t] = n;
						total += n;
						coste += (long)(n * COSTES_GRADA[t] * ASIENTOS * Math.Pow(1.5, r));
					}
				lock (u)
				{
					if (total == 0) return Json(Juego.Error("Plan some stands first"));
					if (coste > Num(u.valores["dinero"])) return Json(Juego.Error("You do not have enough money for these works"));
					JsonObject niveles = (JsonObject)u.valores["cLevels"].DeepClone();
					if (!Remodelar(niveles, obras)) return Json(Juego.Error("Those stands cannot be changed"));
					u.Cambiar("dinero", Num(u.valores["dinero"]) - coste);
					u.Cambiar("cLevels", niveles);
				}
				return Json("{\"error\":0}");
			});
		}

		static IResult Cobrar(Usuario u, string tipo)
		{
			JsonObject e = Edificio(u, tipo);
			if (e == null) return Json(Juego.Error("Unknown building"));
			double dinero = Num(e["dinero"]);
			if (dinero > 0)
			{
				e["dinero"] = 0;
				u.Cambiar("dinero", Num(u.valores["dinero"]) + dinero);
			}
			return Json("{\"error\":0}");
		}

		/// <summary>Starts the works with builder c: the money is taken, the builder is busy until they end.</summary>
		static IResult Construir(Usuario u, string tipo, string c)
		{
			JsonObject e = Edificio(u, tipo);
			int numero;
			if (e == null || tipo == "campo" || !int.TryParse(c, out numero) || numero < 1 || numero > 3) return Json(Juego.Error("This building cannot be built"));
			int nivel = (int)Num(e["nivel"]);
			JsonObject constructor = (JsonObject)u.valores["constructor" + numero];
			if (nivel >= NIVEL_MAX) return Json(Juego.Error("This building is at its highest level"));
			if (Num(e["fin_construccion"]) > 0) return Json(Juego.Error("This building is already being built"));
			if (constructor["en_obras"].ToString() == "true") return Json(Juego.Error("That builder is busy"));
			if (Num(e["precio_next"]) > Num(u.valores["dinero"])) return Json(Juego.Error("You do not have enough money for these works"));
			long fin = Ahora() + (long)Num(e["tiempo_next"]);
			e["fin_construccion"] = fin;
			e["constructor"] = numero;
			e["build_total"] = Num(e["tiempo_next"]);
			u.Cambiar("dinero", Num(u.valores["dinero"]) - Num(e["precio_next"]));
			JsonObject ocupado = new JsonObject();
			ocupado["edificio"] = tipo;
			ocupado["en_obras"] = true;
			ocupado["fin"] = DateTimeOffset.FromUnixTimeSeconds(fin).ToString("yyyy-MM-dd HH:mm:ss");
			u.Cambiar("constructor" + numero, ocupado);
			JsonObject res = new JsonObject();
			res["error"] = 0;
			res["precio_next"] = Num(e["precio_next"]);
			res["tiempo_next"] = Num(e["tiempo_next"]);
			res["fin_construccion"] = fin;
			res["constructor"] = numero.ToString();
			res["build_total"] = Num(e["build_total"]);
			res["balones_agilizar"] = PrecioTiempo(fin - Ahora());
			return Json(res.ToJsonString(Juego.JSON));
		}

		/// <summary>Ended works: the next level, the price and time of the one after, the builder free, and the construct popup.</summary>
		static IResult Terminar(Usuario u, string tipo)
		{
			JsonObject e = Edificio(u, tipo);
			if (e == null || Num(e["fin_construccion"]) <= 0) return Json(Juego.Error("This building is not being built"));
			if (Num(e["fin_construccion"]) > Ahora() + 1) return Json(Juego.Error("The works are not finished yet"));
			int nivel = (int)Num(e["nivel"]) + 1;
			int numero = Math.Clamp((int)Num(e["constructor"]), 1, 3);
			e["nivel"] = nivel;
			e["fin_construccion"] = 0;
			e["constructor"] = 0;
			e["precio_next"] = nivel < NIVEL_MAX ? PRECIOS[nivel] : 0;
			e["tiempo_next"] = nivel < NIVEL_MAX ? TIEMPOS[nivel] : 0;
			JsonObject libre = new JsonObject();
			libre["edificio"] = "";
			libre["en_obras"] = false;
			libre["fin"] = "0000-00-00";
			u.Cambiar("constructor" + numero, libre);
			u.DarSocial(2, "New building: " + e["nombre"], "Your " + e["nombre"] + " has reached level " + nivel + ".", 2, "[]");
			JsonObject res = new JsonObject();
			res["error"] = 0;
			res["build_total"] = Num(e["build_total"]);
			res["precio_next"] = Num(e["precio_next"]);
			res["tiempo_next"] = Num(e["tiempo_next"]);
			res["nivel"] = nivel;
			return Json(res.ToJsonString(Juego.JSON));
		}

		/// <summary>After the paid speed-up the works are due: {error:""}; else the reason as a string.</summary>
		static IResult Agilizar(Usuario u, string tipo)
		{
			JsonObject e = Edificio(u, tipo);
			JsonObject res = new JsonObject();
			if (e == null || Num(e["fin_construccion"]) <= 0) res["error"] = "This building is not being built";
			else if (Num(e["fin_construccion"]) > Ahora()) res["error"] = "Pay the speed-up first";
			else res["error"] = "";
			return Json(res.ToJsonString(Juego.JSON));
		}

		/// <summary>A mission the client saw done (plain 1): it waits in p_missions for its popup.</summary>
		static IResult CompletarMision(Usuario u, string id)
		{
			JsonArray misiones = (JsonArray)u.valores["misiones"].DeepClone();
			JsonObject m = Mision(misiones, id);
			if (m == null || (string)m["completada"] == "true") return Results.Text("0");
			m["completada"] = "true";
			JsonArray pendientes = (JsonArray)u.valores["p_missions"].DeepClone();
			pendientes.Add(m.DeepClone());
			u.Cambiar("misiones", misiones);
			u.Cambiar("p_missions", pendientes);
			return Results.Text("1");
		}

		/// <summary>The popup of a completed mission was shown: its reward is paid and it leaves the lists.</summary>
		static IResult CobrarMision(Usuario u, string id)
		{
			JsonArray pendientes = (JsonArray)u.valores["p_missions"].DeepClone();
			JsonObject m = Mision(pendientes, id);
			if (m == null) return Results.Text("0");
			pendientes.Remove(m);
			u.Cambiar("p_missions", pendientes);
			if (Num(m["oros"]) > 0) u.Cambiar("oros", (int)Num(u.valores["oros"]) + (int)Num(m["oros"]));
			if (Num(m["dinero"]) > 0) u.Cambiar("dinero", Num(u.valores["dinero"]) + Num(m["dinero"]));
			BorrarMision(u, id);
			return Results.Text("1");
		}

		static IResult BorrarMision(Usuario u, string id)
		{
			JsonArray misiones = (JsonArray)u.valores["misiones"].DeepClone();
			JsonObject m = Mision(misiones, id);
			if (m == null) return Results.Text("0");
			misiones.Remove(m);
			u.Cambiar("misiones", misiones);
			return Results.Text("1");
		}

		/// <summary>New standing stands fill the ring's empty sections; the other types turn a stand of the type below (from the top type down, as the plan counts them). Changed sections are under works (inc).</summary>
		static bool Remodelar(JsonObject niveles, int[,] obras)
		{
			int[][] gradas = new int[4][], inc = new int[4][];
			for (int f = 0; f < 4; f++)
			{
				gradas[f] = Array.ConvertAll(((string)niveles["grada" + f]).Split(','), int.Parse);
				string i = (string)niveles["inc" + f];
				inc[f] = i == "" ? new int[gradas[f].Length] : Array.ConvertAll(i.Split(','), int.Parse);
			}
			for (int r = 0; r < 3; r++)
			{
				int[] filas = r == 0 ? new[] { 0, 1 } : new[] { r + 1 };
				for (int t = 3; t >= 0; t--)
				{
					for (int n = 0; n < obras[r, t]; n++)
					{
						bool hecho = false;
						foreach (int f in filas)
							for (int s = 0; s < gradas[f].Length && !hecho; s++)
								if (gradas[f][s] == t && inc[f][s] == 0)
								{
									gradas[f][s] = t + 1;
									inc[f][s] = 1;
									hecho = true;
								}
						if (!hecho) return false;
					}
				}
			}
			for (int f = 0; f < 4; f++)
			{
				niveles["grada" + f] = string.Join(",", gradas[f]);
				niveles["inc" + f] = string.Join(",", inc[f]);
			}
			niveles["obras"] = 1;
			return true;
		}

		static JsonObject Edificio(Usuario u, string tipo)
		{
			return string.IsNullOrEmpty(tipo) ? null : u.valores["home_" + tipo] as JsonObject;
		}

		static JsonObject Mision(JsonArray misiones, string id)
		{
			foreach (JsonNode m in misiones)
				if ((string)m["id"] == id) return (JsonObject)m;
			return null;
		}

		/// <summary>The notice lists of every employee of every building.</summary>
		static List<JsonArray> Avisos(Usuario u)
		{
			List<JsonArray> res = new List<JsonArray>();
			foreach (KeyValuePair<string, JsonNode> kv in u.valores)
				if (kv.Key.StartsWith("home_") && kv.Value is JsonObject)
					for (int n = 1; n <= 2; n++)
						if (kv.Value["empleado" + n] is JsonObject && kv.Value["empleado" + n]["avisos"] is JsonArray)
							res.Add((JsonArray)kv.Value["empleado" + n]["avisos"]);
			return res;
		}

		/// <summary>Balls to end works with this many seconds left, by Store.getPrecioBalonesTiempo's bands (AGILIZAR_EDIFICIO costs 1 a unit).</summary>
		static int PrecioTiempo(long segundos)
		{
			double[] x = { 0, 600, 1800, 3600, 10800, 86400, 864000, 2678400, 6.048e6 };
			double[] y = { 10, 20, 30, 50, 120, 300, 1000, 2750, 4000 };
			int i = 1;
			while (i < x.Length - 1 && segundos > x[i]) i++;
			return (int)Math.Max(10, y[i - 1] + (segundos - x[i - 1]) * (y[i] - y[i - 1]) / (x[i] - x[i - 1]));
		}

		/// <summary>A number of the session, whether it is kept as a JSON number or a numeric string.</summary>
		static double Num(JsonNode n)
		{
			if (n == null) return 0;
			double d;
			return double.TryParse(n.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		static long Ahora()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static IResult Json(string s)
		{
			return Results.Text(s, "application/json");
		}

		static IResult Pagina(string titulo, string cuerpo)
		{
			return Results.Text("<html><head><title>" + titulo + "</title></head><body><h1>" + titulo + "</h1>" + cuerpo + "</body></html>", "text/html");
		}
	}
}
