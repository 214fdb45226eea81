// The start: a console host that does the engine's part. It loads the game's scene, runs frames of
// 1/30 s, and reads typed commands from standard input, one a line; after each it prints what
// changed on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30;

	static Dictionary<Component, string> shown = new Dictionary<Component, string>();
	static HashSet<UIPanel> visiblePanels = new HashSet<UIPanel>();
	static string lastAlert;

	public static void Main()
	{
		Start(null);
		Console.Write(Changes());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Do(line);
			if (output == null)
			{
				break;
			}
			Console.Write(output);
		}
		PlayerPrefs.Save();
	}

	/// <summary>Loads the scene into a reset engine, with its data in dataPath unless that is null,
	/// and runs the first frame.</summary>
	public static void Start(string dataPath)
	{
		Engine.Reset(typeof(MazeMainPanel).Assembly);
		if (dataPath != null)
		{
			Application.persistentDataPath = dataPath;
		}
		shown.Clear();
		visiblePanels.Clear();
		lastAlert = null;
		Scene.Build();
		Frames(2);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FrameTime);
		}
	}

	/// <summary>Carries out one command and returns what changed on the screen; null for quit.</summary>
	public static string Do(string line)
	{
		string[] words = line.Trim().Split(' ');
		string rest = line.Trim().Substring(words[0].Length).Trim();
		string output = "";
		switch (words[0])
		{
			case "tap":
				if (!Tap(rest))
				{
					output = "nothing to tap: " + rest + "\n";
				}
				Frames(1);
				break;
			case "swipe":
				int i = Array.IndexOf(new[] { "up", "down", "right", "left" }, rest);
				if (i < 0)
				{
					return "swipe up, down, left or right\n";
				}
				Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
				Press(centre, centre + new Vector3(new[] { 0, 0, 200, -200 }[i], new[] { 200, -200, 0, 0 }[i], 0));
				break;
			case "touch":
				Vector3 p = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				Press(p, p);
				break;
			case "slide":
				GameObject target = GameObject.Find(rest.Substring(0, Math.Max(0, rest.LastIndexOf(' '))));
				UISlider slider = target == null ? null : target.GetComponent<UISlider>();
				if (slider == null)
				{
					output = "nothing to slide: " + rest + "\n";
					break;
				}
				slider.value = float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
				Frames(1);
				break;
			case "wait":
				Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime));
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				Frames(1);
				break;
			case "rotate":
				int width = Screen.width;
				Screen.width = Screen.height;
				Screen.height = width;
				Frames(1);
				break;
			case "maze":
				output = Maze();
				break;
			case "quit":
				return null;
			case "":
				break;
			default:
				return "commands: tap NAME, swipe up|down|left|right, touch X Y, slide NAME VALUE, wait SECONDS, pause, resume, rotate, maze, quit\n";
		}
		return output + Changes();
	}

	/// <summary>A tap as NGUI delivers it: to an active object whose collider, if any, is enabled,
	/// and whose button, if any, is enabled; while the alert box or else the Get Stars panel is open,
	/// it covers the screen, and only what lies on it can be tapped.</summary>
	public static bool Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || (go.collider != null && !go.collider.enabled))
		{
			return false;
		}
		GameObject cover = Scene.alertBox.alertPanel.activeInHierarchy ? Scene.alertBox.alertPanel : Scene.getStarsPanel;
		Transform t = go.transform;
		while (cover.activeInHierarchy && t != null && t.gameObject != cover)
		{
			t = t.parent;
		}
		if (t == null)
		{
			return false;
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
		{
			return false;
		}
		go.SendMessage("OnClick");
		return true;
	}

	/// <summary>A finger down at one point and up at another; then frames run while the critter runs
	/// or falls into the hole.</summary>
	static void Press(Vector3 from, Vector3 to)
	{
		Input.SetMouse(true, from);
		Frames(1);
		Input.SetMouse(false, to);
		Frames(1);
		MazeManager maze = MazeManager.MazeManagerInstance;
		for (int i = 0; i < 1800 && ((maze.movingDirection != MazeManager.Directions.Stopped && !maze.autoSolveMaze)
		                             || MazeMainPanel.CurrentGameState() == MazeMainPanel.GameState.GoalReached); i++)
		{
			Frames(1);
		}
		Frames(1);
	}

	/// <summary>The maze seen from above, north at the top: # a wall, @ the critter, O the hole.</summary>
	static string Maze()
	{
		MazeManager maze = MazeManager.MazeManagerInstance;
		Dictionary<string, char> cells = new Dictionary<string, char>();
		int minX = int.MaxValue, maxX = int.MinValue, minZ = int.MaxValue, maxZ = int.MinValue;
		foreach (Transform wall in maze.wallHolder)
		{
			int x = (int)Math.Round(wall.localPosition.x), z = (int)Math.Round(wall.localPosition.z);
			cells[x + "," + z] = '#';
			minX = Math.Min(minX, x);
			maxX = Math.Max(maxX, x);
			minZ = Math.Min(minZ, z);
			maxZ = Math.Max(maxZ, z);
		}
		foreach (Transform t in new[] { maze.hole, maze.mazePlayer.transform })
		{
			cells[Math.Round(t.localPosition.x) + "," + Math.Round(t.localPosition.z)] = t == maze.hole ? 'O' : '@';
		}
		StringBuilder sb = new StringBuilder();
		for (int z = maxZ; z >= minZ; z--)
		{
			for (int x = minX; x <= maxX; x++)
			{
				char c;
				sb.Append(cells.TryGetValue(x + "," + z, out c) ? c : ' ');
			}
			sb.Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>Each panel that came into view, each visible label whose text changed, each toggle
	/// and panel's sprite that changed, and the alert box when it opens or changes.</summary>
	public static string Changes()
	{
		StringBuilder sb = new StringBuilder();
		HashSet<UIPanel> panels = new HashSet<UIPanel>();
		walk(Scene.uiRoot.transform, sb, panels);
		visiblePanels = panels;
		AlertBoxDialog alert = Scene.alertBox;
		string text = null;
		if (alert.alertPanel.activeInHierarchy)
		{
			text = "ALERT " + clean(alert.titleLabel.text) + ": " + clean(alert.messageLabel.text) + " [AlertLeft: " + alert.leftButtonLabel.text + "]"
				+ (alert.rightButton.activeSelf ? " [AlertRight: " + alert.rightButtonLabel.text + "]" : "");
			if (text != lastAlert)
			{
				sb.AppendLine(text);
			}
		}
		lastAlert = text;
		return sb.ToString();
	}

	static void walk(Transform t, StringBuilder sb, HashSet<UIPanel> panels)
	{
		GameObject go = t.gameObject;
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && t.parent.GetComponent<UIPanel>() != null)
		{
			record(sprite, go.name + (go.activeSelf && sprite.enabled ? " shown" : " hidden"), sb);
		}
		if (!go.activeSelf || go == Scene.alertBox.alertPanel)
		{
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			panels.Add(panel);
			if (!visiblePanels.Contains(panel))
			{
				sb.AppendLine("-- " + go.name);
			}
		}
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled)
		{
			record(label, t.parent.name + "." + go.name + ": " + clean(label.text), sb);
		}
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null)
		{
			record(toggle, go.name + ": " + (toggle.value ? "on" : "off"), sb);
		}
		foreach (Transform child in t)
		{
			walk(child, sb, panels);
		}
	}

	static void record(Component c, string text, StringBuilder sb)
	{
		string old;
		if (shown.TryGetValue(c, out old) ? old != text : !text.EndsWith(": "))
		{
			sb.AppendLine(text);
			shown[c] = text;
		}
	}

	static string clean(string text)
	{
		return Regex.Replace(text, @"\[[0-9A-Fa-f]{6}\]|\[-\]", "").Replace("\n", " / ");
	}
}
