// Stand-in for the Unity engine's Input, Screen, Application, SystemInfo and PlayerPrefs. Input, the screen size and
// the platform are set by the host; the rest is read from this machine where .NET can.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum KeyCode { Mouse0 }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
		static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains("mouse 0"); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// What the host sets between frames: key names as Unity spells them ("left", "space"), the mouse in screen
		// pixels from the bottom left, one touch at a time.
		public static void Press(string key) { if (held.Add(key)) down.Add(key); }
		public static void Release(string key) { held.Remove(key); }
		public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
		public static void Click(float x, float y)
		{
			MoveMouse(x, y);
			down.Add("mouse 0");
			GUI.click = new Vector2(x, Screen.height - y);
		}
		// As Unity simulates the mouse with touches: a touch that begins is also a click at that point.
		public static void SetTouch(float x, float y)
		{
			if (touches.Count == 0) Click(x, y);
			touches.Clear();
			touches.Add(new Touch { position = new Vector2(x, y) });
		}
		public static void Lift() { touches.Clear(); }

		internal static void EndFrame() { down.Clear(); GUI.click = null; }
		internal static void Clear() { held.Clear(); EndFrame(); touches.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool showCursor = true;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { English, Spanish, Unknown }

	public static class Application
	{
		static readonly string runFolder = Path.Combine(Path.GetTempPath(), "unity-run-" + Environment.ProcessId);
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath { get { return Folder("Data"); } }
		public static string persistentDataPath { get { return Folder("Persistent"); } }
		public static string version { get { return "1.0"; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		static string Folder(string name) { return Directory.CreateDirectory(Path.Combine(runFolder, name)).FullName.Replace('\\', '/'); }

		// As in Unity, the level changes at the end of the frame.
		public static void LoadLevel(string name) { Host.levelToLoad = name; }
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void Save() { }
	}
}
