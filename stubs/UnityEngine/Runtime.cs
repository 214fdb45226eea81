// Stand-in for the Unity engine's runtime services: Time, Debug, PlayerPrefs, Application, Screen,
// Input and HideInInspector. The host (the example or a test) sets the screen size, the mouse and
// the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	/// <summary>Writes to the console's error stream, so the screen's text stays apart.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in PlayerPrefs.txt in Application.persistentDataPath, one key a line; Save
	/// writes the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> loaded;

		static Dictionary<string, string> values
		{
			get
			{
				if (loaded == null)
				{
					loaded = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							string[] kv = line.Split('\t');
							loaded[kv[0]] = kv[1];
						}
					}
				}
				return loaded;
			}
		}

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static string get(string key)
		{
			string v;
			return values.TryGetValue(key, out v) ? v : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return get(key) != null ? int.Parse(get(key), CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return get(key) != null ? float.Parse(get(key), CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return get(key) ?? defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { values[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values)
			{
				lines.Add(kv.Key + "\t" + kv.Value);
			}
			File.WriteAllLines(file, lines);
		}
	}

	public enum RuntimePlatform
	{
		Android
	}

	public static class Application
	{
		// The renderer is not rebuilt, so a screenshot is this blank 1x1 PNG.
		const string blankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

		/// <summary>A folder under the user's local application data unless the host sets another.</summary>
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MazeGame");

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>Writes the file into persistentDataPath at the end of the frame.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Engine.endOfFrame.Add(() =>
			{
				Directory.CreateDirectory(persistentDataPath);
				File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(blankPng));
			});
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	/// <summary>The first mouse button, or one finger; the host presses and releases it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool held;
		static bool down;
		static bool up;

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static void SetMouse(bool pressed, Vector3 position)
		{
			down = pressed && !held;
			up = !pressed && held;
			held = pressed;
			mousePosition = position;
		}

		internal static void endFrame()
		{
			down = false;
			up = false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
