// Stand-in for Unity's UnityEngine.Resources: loads text assets from 001_simulador/Resources.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
		public byte[] bytes;
	}

	public static class Resources
	{
		public static string Folder = FindFolder();

		static string FindFolder()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(env)) return env;
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "001_simulador", "Resources");
				if (Directory.Exists(p)) return p;
			}
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				foreach (string f in Directory.Exists(Folder) ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)) ?? Folder, Path.GetFileName(path) + ".*") : new string[0])
					return new TextAsset { text = File.ReadAllText(f), bytes = File.ReadAllBytes(f) };
				return null;
			}
			return null;
		}
	}
}
