// Stand-in for the Unity player: builds the scene the code names, runs the player loop and takes a user's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// <summary>dotnet run --project stubs/Player -- [--data DIR] [--server PORT] &lt;scene&gt;, then commands on standard input.</summary>
		public static int Main(string[] args)
		{
			string scene = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[++i]);
				else if (args[i] == "--server" && i + 1 < args.Length) StartServer(int.Parse(args[++i]));
				else scene = args[i];
			}
			if (scene == null || !Scenes.Known(scene))
			{
				Console.Error.WriteLine("usage: Player [--data DIR] [--server PORT] <scene>; scenes: " + string.Join(", ", Scenes.Names));
				return 2;
			}
			Run(scene, Console.In, Console.Out);
			return 0;
		}

		/// <summary>Starts the server stand-in here on that port and points the game at it.</summary>
		public static void StartServer(int port)
		{
			Server.Program.Arrancar(port);
			UserConnection.StrikerUrl = "http://127.0.0.1:" + port + "/";
		}

		/// <summary>Builds the scene, runs its first frame, then one command a line until quit or the end of input.</summary>
		public static void Run(string scene, TextReader commands, TextWriter output)
		{
			PlayerLoop.Reset();
			PlayerLoop.SceneBuilder = Scenes.Build;
			BillingBridge.Install();
			PlayerLoop.LoadScene(scene);
			PlayerLoop.Frame();
			string line;
			while (!PlayerLoop.quit && (line = commands.ReadLine()) != null)
			{
				string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#")) continue;
				try
				{
					Command(w, line, output);
				}
				catch (Exception e)
				{
					output.WriteLine("! " + (e.InnerException ?? e).Message);
				}
			}
		}

		static void Command(string[] w, string line, TextWriter output)
		{
			switch (w[0])
			{
				case "wait":
					Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "show":
					Show(output);
					break;
				case "press":
					GameObject go = GameObject.Find(line.Trim().Substring(6).Trim());
					UnityEngine.UI.Button button = go == null ? null : go.GetComponent<UnityEngine.UI.Button>();
					if (button == null) { output.WriteLine("! no active button " + line.Substring(6).Trim()); break; }
					button.onClick.Invoke();
					PlayerLoop.Frame();
					break;
				case "tap":
					if (w.Length == 2) TapObject(w[1], output);
					else Tap(w[1], w[2], w.Length > 3 ? int.Parse(w[3]) : 0, output);
					break;
				case "type":
					Type(w[1], w[2], line.Substring(line.IndexOf(w[2], line.IndexOf(w[1]) + w[1].Length) + w[2].Length).Trim(), output);
					break;
				case "back":
					if (App.webview == null || !App.webview.PressBack()) Input.SetKeyUp(KeyCode.Escape);
					PlayerLoop.Frame();
					break;
				case "web":
					if (App.webview == null) { output.WriteLine("! no web view in this scene"); break; }
					App.webview.ReceivePageMessage(w[1]);
					PlayerLoop.Frame();
					break;
				case "pick":
					// The device's photo picker hands over this image the next time a user picks one.
					string file = line.Trim().Substring(5).Trim();
					Texture2D image = new Texture2D(2, 2);
					if (!image.LoadImage(File.ReadAllBytes(file))) { output.WriteLine("! not a PNG or JPEG image"); break; }
					image.name = Path.GetFileName(file);
					mobileIntegration.imageToPick = image;
					break;
				case "quit":
					PlayerLoop.quit = true;
					break;
				default:
					output.WriteLine("! unknown command " + w[0] + " (wait, show, tap, press, type, back, web, pick, quit)");
					break;
			}
		}

		static BravinexGUI.GUIObject Element(string panel, string element, TextWriter output)
		{
			GameObject go = GameObject.Find(panel);
			BravinexGUI gui = go == null ? null : go.GetComponent<BravinexGUI>();
			BravinexGUI.GUIObject o = gui == null ? null : gui.FindElement(element);
			if (gui == null) output.WriteLine("! no active panel " + panel);
			else if (o == null) output.WriteLine("! no element " + element + " in " + panel);
			return o;
		}

		/// <summary>A touch at the centre of the element's rect: a press, then a release a frame later;
		/// the GUI framework hit-tests it.</summary>
		public static void Tap(string panel, string element, int index, TextWriter output)
		{
			BravinexGUI.GUIObject o = Element(panel, element, output);
			if (o == null) return;
			Rect r = o.itemRect(index);
			Vector3 at = new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0);
			Input.SetMouse(at, true, false);
			PlayerLoop.Frame();
			Input.SetMouse(at, false, true);
			PlayerLoop.Frame();
		}

		/// <summary>A touch on an object of the world (a building): at the point where the main
		/// camera shows it.</summary>
		public static void TapObject(string name, TextWriter output)
		{
			GameObject go = GameObject.Find(name);
			if (go == null || Camera.main == null) { output.WriteLine("! no active object " + name + " in view"); return; }
			Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
			at.z = 0;
			Input.SetMouse(at, true, false);
			PlayerLoop.Frame();
			Input.SetMouse(at, false, true);
			PlayerLoop.Frame();
		}

		/// <summary>Typing into a text field of a panel.</summary>
		public static void Type(string panel, string element, string text, TextWriter output)
		{
			// A uGUI input field: the object at panel/element.
			GameObject field = GameObject.Find(panel + "/" + element);
			if (field != null && field.GetComponent<UnityEngine.UI.InputField>() != null)
			{
				field.GetComponent<UnityEngine.UI.InputField>().text = text;
				PlayerLoop.Frame();
				return;
			}
			BravinexGUI.GUIObject o = Element(panel, element, output);
			if (o == null) return;
			if (!o.isTextField) { output.WriteLine("! " + element + " is not a text field"); return; }
			o.text = o.textfieldText = text;
			PlayerLoop.Frame();
		}

		/// <summary>Runs that much game time, a frame each 1/30 s.</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !PlayerLoop.quit; i++)
			{
				// Game time runs ahead of the clock, but not past an answer that is on its way.
				for (int ms = 0; WWW.InFlight > 0 && ms < 10000; ms += 5) System.Threading.Thread.Sleep(5);
				PlayerLoop.Frame();
			}
		}

		/// <summary>The scene as a person would read it: each active object, its position and its texts.</summary>
		public static void Show(TextWriter output)
		{
			output.WriteLine("scene " + Application.loadedLevelName + " at " + Time.time.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + " s");
			ScreenManager screen = PlayerLoop.Objects.Select(o => o.GetComponent<ScreenManager>()).FirstOrDefault(s => s != null);
			if (screen != null) output.WriteLine("actualScreen " + screen.actualScreen);
			if (screen != null && App.webview != null && !App.webview.isHidden())
				output.WriteLine("webview " + App.webview.currentUrl + " \"" + System.Text.RegularExpressions.Regex.Match(App.webview.pageText, "<title>(.*?)</title>").Groups[1].Value + "\"");
			bool panels = PlayerLoop.Objects.Any(o => o.GetComponent<BravinexGUI>() != null);
			foreach (GameObject go in PlayerLoop.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy))
				Show(go.transform, "  ", panels, output);
		}

		static void ShowPanel(BravinexGUI gui, string indent, TextWriter output)
		{
			foreach (BravinexGUI.GUIObject o in gui.scene_objects)
			{
				if (!gui.isShown(o)) continue;
				Rect r = o.getRect();
				string items = string.Join(" | ", o.array_data.Where(d => d.visible).Select(d => d.text));
				output.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}[{1}] ({2:F0},{3:F0} {4:F0}x{5:F0}){6}{7}{8}{9}", indent, o.name, r.x, r.y, r.width, r.height,
					o.enabled ? "" : " disabled", string.IsNullOrEmpty(o.text) ? "" : " \"" + o.text + "\"", items.Trim(' ', '|').Length == 0 ? "" : " {" + items + "}",
					o.tex == null || string.IsNullOrEmpty(o.tex.name) ? "" : " <" + o.tex.name + ">"));
			}
		}

		static string Format(Vector3 v)
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
		}

		/// <summary>Panels with their shown elements; other objects where they show a text or carry a
		/// tag (the ball, the players), or all of them in a scene without panels.</summary>
		static void Show(Transform t, string indent, bool panels, TextWriter output)
		{
			string text = t.GetComponent<GUIText>() != null ? t.GetComponent<GUIText>().text : t.GetComponent<UnityEngine.UI.Text>() != null ? t.GetComponent<UnityEngine.UI.Text>().text : t.GetComponent<TextMesh>() != null ? t.GetComponent<TextMesh>().text : null;
			BravinexGUI gui = t.GetComponent<BravinexGUI>();
			Porteria goal = t.GetComponent<Porteria>();
			InteractiveCloth net = goal == null ? null : goal.clothObj.GetComponent<InteractiveCloth>();
			if (gui != null)
			{
				output.WriteLine(indent + t.name + " (panel)");
				ShowPanel(gui, indent + "  ", output);
			}
			else if (!panels || !string.IsNullOrEmpty(text) || t.tag != "Untagged" || net != null)
				output.WriteLine(indent + t.name + " position " + Format(t.position) + " scale " + Format(t.localScale) + (text == null ? "" : " text \"" + text + "\"") + (net == null ? "" : " net " + (net.enabled ? "on" : "off")));
			foreach (Transform c in t)
				if (c.gameObject.activeSelf) Show(c, indent + "  ", panels, output);
		}
	}
}
