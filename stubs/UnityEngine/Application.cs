// Stand-in for Unity's Application, Time, Debug, Screen and Input: values the host sets, logs to standard output.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string level = "";
		public static int targetFrameRate;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>The folder of saved data: the host's option, or GAME_DATA_PATH, or ./gamedata.</summary>
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.GetFullPath("gamedata");

		public static string loadedLevelName { get { return level; } }

		/// <summary>The scene is built at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			PlayerLoop.pendingLevel = name;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[OpenURL] " + url);
		}

		public static void Quit()
		{
			PlayerLoop.quit = true;
		}
	}

	public enum SystemLanguage { Catalan, English, French, German, Italian, Portuguese, Spanish }

	/// <summary>Game time: each frame is a fixed 1/30 s.</summary>
	public static class Time
	{
		public static float deltaTime = 1f / 30f;
		public static float time;
		public static float timeScale = 1f;
		public static int frameCount;
		internal static float levelLoadTime;

		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[Error] " + message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[Warning] " + message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}
	}

	public enum KeyCode { None, Backspace, Return, Escape, Q, X, Y, Z, Keypad0, KeypadMinus, KeypadPlus }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	/// <summary>Mouse, touch and keys as the host sets them for the coming frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool mouseHeld, mouseDown, mouseUp;
		internal static KeyCode keyUp = KeyCode.None;

		/// <summary>The host: a press (down) or release (up) at a screen point, y from the bottom.</summary>
		public static void SetMouse(Vector3 position, bool down, bool up)
		{
			mousePosition = position;
			mouseDown = down;
			mouseUp = up;
			mouseHeld = down || (mouseHeld && !up);
		}

		/// <summary>The host: a key released in the coming frame.</summary>
		public static void SetKeyUp(KeyCode key)
		{
			keyUp = key;
		}

		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			keyUp = KeyCode.None;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return key == keyUp; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static float GetAxis(string axis) { return 0; }
		public static bool GetButton(string button) { return false; }
		public static string[] GetJoystickNames() { return new string[0]; }

		/// <summary>A finger is down while the mouse is held or released this frame.</summary>
		public static int touchCount { get { return mouseHeld || mouseUp ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			return new Touch { position = mousePosition, phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : TouchPhase.Stationary };
		}
	}
}
