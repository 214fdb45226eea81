using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Builds the maze from MazeCreator and moves the critter through it, a tile at a time at
/// InitialSpeed: on the player's swipe, or tap beside the critter with tap-to-move, it runs along
/// the corridor round bends until the way divides or ends; with autoSolveMaze it follows the
/// solution. Reaching the hole ends a level, starts a new title-page maze, or ends the tutorial.
/// </summary>
public class MazeManager : MonoBehaviour {

	public enum Directions {
		North,
		South,
		East,
		West,
		Stopped
	}

	private const int DEFAULT_MAZE_SIZE = 9;

	public static MazeManager MazeManagerInstance;
	//	While set, the player's input does not move the critter.
	public static bool inputOverride;
	public static int MazeSeedBase = 7919;

	public MazePlayer mazePlayer;
	public GameObject animatingLabelPrefab;
	public GameObject wallPrefab;
	public Transform wallHolder;
	public Transform hole;

	//	Tiles a second.
	public float InitialSpeed = 5;
	public int seed;
	public bool autoSolveMaze;
	public bool dontFallDownHole;
	public float playerY;
	public float fallDistance = -2;
	//	Screen pixels a finger must travel for a swipe; less is a tap.
	public float swipeDistance = 40;
	public bool tapToMove = true;

	public Directions initialDirection = Directions.Stopped;
	public Directions movingDirection = Directions.Stopped;
	public Directions currentDirection = Directions.Stopped;
	//	Set when the critter reaches the hole, until the next maze.
	public bool atHole;

	private MazeCreator.MazeCreator maze;
	private Vector2 playerCell;
	private Vector2 targetCell;
	private float stepProgress;
	private Vector3 touchStart;

	void Awake () {
		MazeManagerInstance = this;
	}

	public void CreateDefaultMaze () {
		CreateMaze(DEFAULT_MAZE_SIZE, DEFAULT_MAZE_SIZE);
	}

	/// <summary>
	/// Builds a maze of the given size from seed, marks its solution with 1 from the start to the
	/// furthest point, places a wall block on each wall cell, the hole at the furthest point and the
	/// critter at the start.
	/// </summary>
	public void CreateMaze (int width, int height) {
		maze = new MazeCreator.MazeCreator(width, height);
		maze.Seed = seed;
		maze.CreateMaze();
		markSolution(maze.StartingPoint, maze.StartingPoint);

		PBInfo.DestoryAllChildren(wallHolder);
		for (int x = 0; x < maze.Width; x++) {
			for (int y = 0; y < maze.Height; y++) {
				if (maze.Maze[x, y] == 255)
					NGUITools.AddChild(wallHolder.gameObject, wallPrefab).transform.localPosition = cellPosition(new Vector2(x, y));
			}
		}
		hole.localPosition = cellPosition(maze.FurthestPoint);

		playerY = 0;
		playerCell = targetCell = maze.StartingPoint;
		stepProgress = 0;
		mazePlayer.transform.localPosition = cellPosition(playerCell);
		movingDirection = currentDirection = Directions.Stopped;
		initialDirection = directionOf(maze.GetExitsFromCell(playerCell)[0] - playerCell);
		autoSolveMaze = false;
		atHole = false;
	}

	bool markSolution (Vector2 cell, Vector2 from) {
		if (cell != maze.FurthestPoint) {
			bool found = false;
			foreach (Vector2 next in maze.GetExitsFromCell(cell)) {
				if (!found && next != from)
					found = markSolution(next, cell);
			}
			if (!found)
				return false;
		}
		maze.SetCell(cell, 1);
		return true;
	}

	Vector3 cellPosition (Vector2 cell) {
		return new Vector3(cell.x - maze.displayOffset.x, 0, cell.y - maze.displayOffset.z);
	}

	static Directions directionOf (Vector2 v) {
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			return v.x > 0 ? Directions.East : Directions.West;
		if (v.y != 0)
			return v.y > 0 ? Directions.North : Directions.South;
		return Directions.Stopped;
	}

	void Update () {
		MazeMainPanel.GameState state = MazeMainPanel.CurrentGameState();
		if (atHole || (state != MazeMainPanel.GameState.TitlePage && state != MazeMainPanel.GameState.MazePlaying
		               && state != MazeMainPanel.GameState.TutorialMode))
			return;

		Directions next = (autoSolveMaze || inputOverride) ? Directions.Stopped : readInput();
		if (movingDirection == Directions.Stopped) {
			if (autoSolveMaze)
				maze.GetNextSolution(playerCell, out next);
			if (next != Directions.Stopped && maze.GetCell(playerCell + maze.NSEW[(int)next]) != 255)
				startStep(next);
		}

		float distance = InitialSpeed * Time.deltaTime;
		while (movingDirection != Directions.Stopped && distance > 0) {
			float step = System.Math.Min(distance, 1 - stepProgress);
			stepProgress += step;
			distance -= step;
			if (stepProgress >= 1)
				arrive();
		}
		Vector3 from = cellPosition(playerCell);
		mazePlayer.transform.localPosition = from + (cellPosition(targetCell) - from) * stepProgress;
	}

	/// <summary>
	/// A swipe gives its direction; a tap, with tap-to-move, the direction from the critter to the
	/// tap.
	/// </summary>
	Directions readInput () {
		if (Input.GetMouseButtonDown(0))
			touchStart = Input.mousePosition;
		if (!Input.GetMouseButtonUp(0))
			return Directions.Stopped;
		Vector3 delta = Input.mousePosition - touchStart;
		if (Mathf.Abs(delta.x) < swipeDistance && Mathf.Abs(delta.y) < swipeDistance) {
			if (!tapToMove)
				return Directions.Stopped;
			delta = Input.mousePosition - Camera.main.WorldToScreenPoint(mazePlayer.transform.position);
		}
		return directionOf(new Vector2(delta.x, delta.y));
	}

	void startStep (Directions direction) {
		targetCell = playerCell + maze.NSEW[(int)direction];
		movingDirection = currentDirection = direction;
	}

	/// <summary>
	/// At the next tile: the hole ends the run; otherwise the solution, or the corridor while it
	/// has one way on, gives the next step.
	/// </summary>
	void arrive () {
		Vector2 from = playerCell;
		playerCell = targetCell;
		stepProgress = 0;
		movingDirection = currentDirection = Directions.Stopped;
		if (autoSolveMaze)
			maze.SetCell(from, 0);

		if (playerCell == maze.FurthestPoint) {
			atHole = true;
			if (MazeMainPanel.CurrentGameState() == MazeMainPanel.GameState.MazePlaying) {
				playerY = 0;
				MazeMainPanel.SetGameState(MazeMainPanel.GameState.GoalReached);
			}
			else if (MazeMainPanel.CurrentGameState() == MazeMainPanel.GameState.TitlePage) {
				CreateDefaultMaze();
				autoSolveMaze = true;
			}
			return;
		}

		Directions next = Directions.Stopped;
		if (autoSolveMaze) {
			maze.GetNextSolution(playerCell, out next);
		}
		else {
			List<Vector2> exits = maze.GetExitsFromCell(playerCell);
			exits.Remove(from);
			if (exits.Count == 1)
				next = directionOf(exits[0] - playerCell);
		}
		if (next != Directions.Stopped)
			startStep(next);
	}

	/// <summary>
	/// The tap-to-move toggle's handler. A value loaded at start (tapToMoveLoaded) is applied but
	/// not saved; a player's change is saved.
	/// </summary>
	public void tapToMoveChanged () {
		tapToMove = UIToggle.current.value;
		if (MazeMainPanel.tapToMoveLoaded) {
			MazeMainPanel.tapToMoveLoaded = false;
			return;
		}
		PlayerPrefs.SetInt(MazeMainPanel.kTAPTOMOVE, tapToMove ? 1 : 0);
		PlayerPrefs.Save();
	}
}
