using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene from a reset engine with a data folder of its own.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "maze-test-" + Guid.NewGuid());
	readonly TextWriter console = Console.Out, errors = Console.Error;
	protected readonly StringWriter printed = new StringWriter();
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(printed);
		Console.SetError(log);
		Host.Start(dataPath);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Console.SetError(errors);
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
		// The engine logs an exception in a script and goes on, as Unity does; a test fails on it.
		Assert.DoesNotContain("Error: ", log.ToString());
	}

	protected static MazeManager Maze { get { return MazeManager.MazeManagerInstance; } }
	protected static MazeMainPanel.GameState State { get { return MazeMainPanel.CurrentGameState(); } }

	protected static string Run(params string[] commands)
	{
		return string.Concat(commands.Select(Host.Do));
	}

	/// <summary>Saves the prefs and starts the game again, as a second launch does.</summary>
	protected void Restart(params (string key, string value)[] prefs)
	{
		foreach (var p in prefs)
		{
			PlayerPrefs.SetString(p.key, p.value);
		}
		PlayerPrefs.Save();
		Host.Start(dataPath);
	}

	protected static List<string> Grid()
	{
		return Host.Do("maze").Split('\n').Where(l => l.Length > 0 && l.All(c => "# @O".Contains(c))).ToList();
	}

	protected static (int r, int c) Find(List<string> grid, char ch)
	{
		int r = grid.FindIndex(l => l.Contains(ch));
		return (r, grid[r].IndexOf(ch));
	}

	/// <summary>The swipe that takes the critter one tile nearer the hole, found from the printed maze.</summary>
	protected static string NextSwipe(List<string> grid)
	{
		var dist = new Dictionary<(int, int), int> { [Find(grid, 'O')] = 0 };
		var queue = new Queue<(int r, int c)>(dist.Keys);
		var steps = new[] { ("up", -1, 0), ("down", 1, 0), ("left", 0, -1), ("right", 0, 1) };
		while (queue.Count > 0)
		{
			var p = queue.Dequeue();
			foreach (var (_, dr, dc) in steps)
			{
				var n = (p.r + dr, p.c + dc);
				if (grid[n.Item1][n.Item2] != '#' && !dist.ContainsKey(n))
				{
					dist[n] = dist[p] + 1;
					queue.Enqueue(n);
				}
			}
		}
		var me = Find(grid, '@');
		return steps.First(s => dist.TryGetValue((me.r + s.Item2, me.c + s.Item3), out int d) && d < dist[me]).Item1;
	}

	/// <summary>Swipes the critter to the hole, a run at a time; each run must stop where the way
	/// divides or ends.</summary>
	protected static string SwipeToHole()
	{
		string output = "";
		List<string> grid = Grid();
		for (int i = 0; i < 60 && (State == MazeMainPanel.GameState.MazePlaying || State == MazeMainPanel.GameState.TutorialMode) && !Maze.atHole; i++)
		{
			output += Host.Do("swipe " + NextSwipe(grid));
			grid = Grid();
			var (r, c) = Find(grid, '@');
			Assert.True(Maze.atHole || new[] { grid[r - 1][c], grid[r + 1][c], grid[r][c - 1], grid[r][c + 1] }.Count(ch => ch != '#') != 2);
		}
		return output;
	}

	/// <summary>A finger down at the screen's centre and, a frame later, up 200 pixels away.</summary>
	protected static void BeginSwipe(float dx, float dy)
	{
		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMouse(true, centre);
		Host.Frames(1);
		Input.SetMouse(false, centre + new Vector3(dx, dy, 0));
		Host.Frames(1);
	}

	protected static Transform Critter { get { return Maze.mazePlayer.transform; } }
}
