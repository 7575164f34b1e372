// Stand-in for the Unity engine's Time, Screen, Input, PlayerPrefs, Debug and Application, with
// only the members the game's scripts call. The host feeds Input and sets the screen size; the
// PlayerPrefs file is PlayerPrefs.path. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host holds keys down, presses buttons and touches for the frames they last. The arrow
	// keys drive the Horizontal and Vertical axes, as in the engine's default input.
	public static class Input {
		public static HashSet<string> keys = new HashSet<string>();
		public static HashSet<string> buttonsDown = new HashSet<string>();
		public static List<Touch> touches = new List<Touch>();

		public static bool GetKey( string name ) {
			return keys.Contains(name);
		}
		public static bool GetButtonDown( string buttonName ) {
			return buttonsDown.Contains(buttonName);
		}
		public static float GetAxis( string axisName ) {
			string[] pair = axisName == "Horizontal" ? new[] { "right", "left" } : new[] { "up", "down" };
			return (GetKey(pair[0]) ? 1f : 0f) - (GetKey(pair[1]) ? 1f : 0f);
		}
		public static int touchCount {
			get { return touches.Count; }
		}
		public static Touch GetTouch( int index ) {
			return touches[index];
		}
		internal static void Clear() {
			keys.Clear();
			buttonsDown.Clear();
			touches.Clear();
		}
	}

	// Kept in a JSON file, written at each change so that progress survives a restart.
	public static class PlayerPrefs {
		static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.json";
		static Dictionary<string, string> prefs;

		public static string path {
			get { return file; }
			set { file = value; prefs = null; }
		}
		static Dictionary<string, string> Prefs {
			get { return prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
		}
		public static int GetInt( string key, int defaultValue ) {
			return Prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		}
		public static string GetString( string key, string defaultValue ) {
			return Prefs.TryGetValue(key, out string v) ? v : defaultValue;
		}
		public static void SetInt( string key, int value ) {
			SetString(key, value.ToString());
		}
		public static void SetString( string key, string value ) {
			Prefs[key] = value;
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public static class Debug {
		public static void Log( object message ) {
			Console.WriteLine(message);
		}
		public static void LogError( object message ) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application {
		public static void Quit() {
			Engine.quit = true;
		}
	}
}
