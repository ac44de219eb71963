// Stand-in for the Unity player: builds the scene the code names, runs the player loop and takes a user's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// <summary>dotnet run --project stubs/Player -- [--data DIR] &lt;scene&gt;, then commands on standard input.</summary>
		public static int Main(string[] args)
		{
			string scene = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[++i]);
				else scene = args[i];
			}
			if (scene == null || !Scenes.Known(scene))
			{
				Console.Error.WriteLine("usage: Player [--data DIR] <scene>; scenes: " + string.Join(", ", Scenes.Names));
				return 2;
			}
			Run(scene, Console.In, Console.Out);
			return 0;
		}

		/// <summary>Builds the scene, runs its first frame, then one command a line until quit or the end of input.</summary>
		public static void Run(string scene, TextReader commands, TextWriter output)
		{
			PlayerLoop.SceneBuilder = Scenes.Build;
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
				case "back":
					Input.SetKeyUp(KeyCode.Escape);
					PlayerLoop.Frame();
					break;
				case "quit":
					PlayerLoop.quit = true;
					break;
				default:
					output.WriteLine("! unknown command " + w[0] + " (wait, show, tap, press, type, back, web, quit)");
					break;
			}
		}

		/// <summary>Runs that much game time, a frame each 1/30 s.</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !PlayerLoop.quit; i++) PlayerLoop.Frame();
		}

		/// <summary>The scene as a person would read it: each active object, its position and its texts.</summary>
		public static void Show(TextWriter output)
		{
			output.WriteLine("scene " + Application.loadedLevelName + " at " + Time.time.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + " s");
			foreach (GameObject go in PlayerLoop.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy))
				Show(go.transform, "  ", output);
		}

		static string Format(Vector3 v)
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
		}

		static void Show(Transform t, string indent, TextWriter output)
		{
			string text = t.GetComponent<GUIText>() != null ? t.GetComponent<GUIText>().text : t.GetComponent<UnityEngine.UI.Text>() != null ? t.GetComponent<UnityEngine.UI.Text>().text : null;
			output.WriteLine(indent + t.name + " position " + Format(t.position) + " scale " + Format(t.localScale) + (text == null ? "" : " text \"" + text + "\""));
			foreach (Transform c in t)
				if (c.gameObject.activeSelf) Show(c, indent + "  ", output);
		}
	}
}
