// Stand-in for the game's web server (its PHP pages): sign-in, the session, the price list, pushed updates, images and the files of data/.
using System;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Arrancar(args.Length > 0 ? int.Parse(args[0]) : 8080).WaitForShutdown();
		}

		/// <summary>The game the last started server keeps.</summary>
		public static Juego Actual;

		/// <summary>Starts listening on 127.0.0.1 at the port and returns the running server.</summary>
		public static WebApplication Arrancar(int puerto)
		{
			string carpeta = Path.Combine(AppContext.BaseDirectory, "data");
			Juego juego = Actual = new Juego(carpeta);

			WebApplicationBuilder builder = WebApplication.CreateBuilder(new string[0]);
			builder.WebHost.UseUrls("http://127.0.0.1:" + puerto);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			WebApplication app = builder.Build();

			// Stored credentials (id, ses) or a social/guest id (tipo, uid): {error:0,id,ses} and the
			// session cookie; {error:2} for a social id with no account; {error:1,msg}.
			app.MapPost("/login.php", (HttpContext ctx) =>
			{
				IFormCollection f = ctx.Request.ReadFormAsync().Result;
				Usuario u;
				if (f.ContainsKey("uid"))
				{
					u = juego.BuscarSocial(f["tipo"], f["uid"]);
					if (u == null) return Results.Text("{\"error\":2}", "application/json");
				}
				else
				{
					u = juego.Buscar(f["id"], f["ses"]);
					if (u == null) return Results.Text(Juego.Error("Your session has expired, sign in again"), "application/json");
				}
				return Entrar(ctx, juego, u);
			});

			// A new account for a social/guest id and an alias; an id that has one already logs in.
			app.MapPost("/registro.php", (HttpContext ctx) =>
			{
				IFormCollection f = ctx.Request.ReadFormAsync().Result;
				string error;
				Usuario u = juego.Registrar(f["tipo"], f["uid"], f["alias"], out error);
				if (u == null) return Results.Text(Juego.Error(error), "application/json");
				return Entrar(ctx, juego, u);
			});

			app.MapGet("/sesion.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				return Results.Text(juego.Sesion(u, Base(ctx.Request)), "application/json");
			});

			app.MapGet("/actualizaciones.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				long ultimo;
				long.TryParse(ctx.Request.Query["ultimo"], out ultimo);
				juego.Bienvenida(u);
				return Results.Text(u.Mensajes(ultimo), "application/json");
			});

			app.MapPost("/notifications.php", (HttpContext ctx) =>
			{
				Usuario u = juego.PorCookie(ctx.Request);
				if (u == null) return Results.StatusCode(401);
				IFormCollection f = ctx.Request.ReadFormAsync().Result;
				if (f["t"] == "init")
				{
					lock (u)
					{
						u.notId = f["notId"];
						u.pushToken = f["pushToken"];
					}
				}
				return Results.Text("1");
			});

			app.MapGet("/plus/getlista.php", () => Results.Text(juego.Lista()));

			app.MapGet("/camiseta_equipo.php", () => Imagen(carpeta, "img/camiseta.png"));
			app.MapGet("/foto_usuario.php", () => Imagen(carpeta, "img/usuario.png"));
			app.MapGet("/img/empleados/fotos2/{cara}", (string cara) =>
				File.Exists(Path.Combine(carpeta, "img/empleados/fotos2", Path.GetFileName(cara)))
					? Imagen(carpeta, "img/empleados/fotos2/" + Path.GetFileName(cara))
					: Imagen(carpeta, "img/empleados/fotos2/empleado.png"));

			// The pages of each part of the game.
			Partidos.Mapear(app, juego);
			Social.Mapear(app, juego);
			Ciudad.Mapear(app, juego);
			Tienda.Mapear(app, juego);

			// Any other path is a file of data/ (match files, pages), or 404.
			app.MapFallback("{*ruta}", (HttpContext ctx) =>
			{
				string ruta = Path.GetFullPath(Path.Combine(carpeta, ctx.Request.Path.Value.TrimStart('/')));
				if (!ruta.StartsWith(Path.GetFullPath(carpeta) + Path.DirectorySeparatorChar) || !File.Exists(ruta))
					return Results.NotFound();
				return Results.File(ruta, Tipo(ruta));
			});

			app.Start();
			Console.WriteLine("Server stand-in on http://127.0.0.1:" + puerto + "/");
			return app;
		}

		static IResult Entrar(HttpContext ctx, Juego juego, Usuario u)
		{
			string cookie = juego.AbrirSesion(u);
			ctx.Response.Cookies.Append(Juego.COOKIE, cookie);
			return Results.Text("{\"error\":0,\"id\":\"" + u.id + "\",\"ses\":\"" + u.ses + "\"}", "application/json");
		}

		static string Base(HttpRequest req)
		{
			return "http://" + req.Host.Value + "/";
		}

		static IResult Imagen(string carpeta, string fichero)
		{
			return Results.File(Path.Combine(carpeta, fichero), "image/png");
		}

		static string Tipo(string ruta)
		{
			switch (Path.GetExtension(ruta).ToLowerInvariant())
			{
				case ".json": return "application/json";
				case ".xml": return "text/xml";
				case ".html": case ".php": return "text/html";
				case ".png": return "image/png";
				case ".jpg": return "image/jpeg";
				default: return "text/plain";
			}
		}
	}
}
