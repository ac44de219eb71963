// Stand-in for Unity's Resources: text assets from Game/Resources, a blank placeholder for art.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
		public byte[] bytes;
	}

	public static class Resources
	{
		/// <summary>The Resources folder: GAME_RESOURCES, or Game/Resources above the program.</summary>
		public static string Folder = FindFolder();

		static string FindFolder()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(env)) return env;
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "Game", "Resources");
				if (Directory.Exists(p)) return p;
			}
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		/// <summary>A file of the folder whatever its extension, as a TextAsset; anything else is art,
		/// which is not shipped: a blank 64x64 texture stands in for it.</summary>
		public static Object Load(string path)
		{
			string full = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
			return new Texture2D(64, 64) { name = Path.GetFileName(path) };
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite))
				return new T[] { (T)(Object)Sprite.Create(new Texture2D(64, 64) { name = Path.GetFileName(path) }, new Rect(0, 0, 64, 64), Vector2.zero) };
			return new T[0];
		}
	}
}
