/*
 * Builds a random maze on a byte grid, where 255 is wall and 0 is open, with a one-cell border
 * added around the requested size, and answers neighbour queries on it. CreateMaze carves by
 * depth-first backtracking from the starting tile, which the constructor pushes onto a stack. It
 * raises MazeChanged for each carved tile and records the dead end reached at the greatest stack
 * depth as FurthestPoint. Other methods read the finished grid: exits, wall bitmasks, and
 * GetNextSolution, which follows cells holding 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MazeCreator {

	public class MazeCreator {
		/// <summary>
		/// Raised with the grid position of each tile as CreateMaze opens it.
		/// </summary>
		public event Action<MazeCreator, Vector2> MazeChanged;
	   	protected void OnTileDeleted (Vector2 p) {
	   		if (MazeChanged != null)
				MazeChanged(this, p);
		}
		
		public bool DiagonalTunnelingAllowed {
			get;
			private set;
		}

		public byte[,] Maze {
			get;
			private set;
		}


		#region Longest Path - Maze Solving
		//	Maze made and solved in a combined run.
		private int _longestPathSoFar;
		/// <summary>
		/// Greatest stack depth seen at a dead end, which serves as the path length from the start
		/// to FurthestPoint.
		/// </summary>
		public int longestPath {
			get { return _longestPathSoFar; }
		}

		public Vector2 FurthestPoint {
			get;
			private set;
		}
		
		/// <summary>
		/// Backtracking stack; the constructor pushes the start so CreateMaze's loop runs, and the
		/// loop ends once it empties. A second CreateMaze call therefore finds it empty and returns
		/// the grid unchanged.
		/// </summary>
		private Stack<Vector2> _tiletoTry = new Stack<Vector2>();

		/// <summary>
		/// Order matters: GetNextSolution's direction table and GetBitsForNeighbors' bits follow
		/// positions in this list, and +y counts as north.
		/// </summary>
		public List<Vector2> NSEW = new List<Vector2>() //North, South, East, West
			{new Vector2(0,1), new Vector2(0,-1), new Vector2(1,0), new Vector2(-1,0)};
		#endregion
		public Stack<Vector2> junctions = new Stack<Vector2>();
		public Stack<Vector2> nodes = new Stack<Vector2>();


		public Vector2 PreviousPoint;
		
		private UnityEngine.Vector2 _startingPoint;
		public UnityEngine.Vector2 StartingPoint { 
			get {
				return _startingPoint;
			}
			private set {
				_startingPoint = value;
			}
		}

		private int _width;
		private int _height;
		private UnityEngine.Vector2 _currentTile;
		private int _seed;
		
//Constructor
		public MazeCreator(int width, int height)
            : this(width, height, new UnityEngine.Vector2(1,1))
        {}
                
        public MazeCreator(int width, int height, UnityEngine.Vector2 startingPosition)
            : this(width, height, startingPosition, false)
        {}

		public MazeCreator(int width, int height, UnityEngine.Vector2 startingPosition, bool diagonalTunnelingAllowed) {
			displayOffset = Vector3.zero;
			// Two extra cells make the border: a requested width of 5 gives 7 columns, indices 0
			// to 6, and the Width setter puts displayOffset.x at 3, the middle column.
			Width = width + 2;
            Height = height + 2;
            
           	DiagonalTunnelingAllowed = diagonalTunnelingAllowed;
            Maze = new byte[Width, Height];
            for (int x = 0; x < Width; x++) {
	            for (int y = 0; y < Height; y++) {
		            // Every cell starts as wall; CreateMaze opens cells by writing 0.
		            Maze[x,y] = 255;
		        }
	        }

			junctions.Clear();
			nodes.Clear();

            StartingPoint = CurrentTile = startingPosition;
            _tiletoTry.Push(CurrentTile);
		}

		public Vector3 displayOffset { get; private set; }

//Seeded generation support
		public int Seed {
			get {
				return _seed;
			}
			set {
				_seed = value;
				if (value > 0) {
					// Only positive seeds reseed Unity's global generator, so 0 or below leaves it
					// as it was; a reseed affects every later UnityEngine.Random call, not just
					// this maze.
					UnityEngine.Random.seed = _seed;
				}
			}
		}

//public getters and setters
		public int Width {
			get {
				return _width;
			}
			private set {
				// The stored value includes the border, so this rejects a requested width below 1.
				if (value < 3)
					throw new System.ArgumentException("Width must be larger than two for the generator to work");
				_width = value;

				Vector3 pos = displayOffset;
				pos.x = _width/2f - 0.5f;
				displayOffset = pos;
			}
		}

		public int Height {
			get {
				return _height;
			}
			private set {
				if (value < 3)
					throw new System.ArgumentException("Height must be larger than two for the generator to work");
				_height = value;

				Vector3 pos = displayOffset;
				pos.z = _height/2f - 0.5f;
				displayOffset = pos;
			}
		}

		public Vector2 CurrentTile {
			get {
				return _currentTile;
			}
			set {
				if (value.x < 1 || value.x >= Width-1 || value.y < 1 || value.y >= Height - 1)
					throw new System.ArgumentException("CurrentTile must be within the one tile border all around the maze");
				// With diagonal tunnelling off, (2,2) is refused while (1,2) and (2,1) are
				// accepted.
				if (value.x%2 == 1 || value.y%2 == 1 || DiagonalTunnelingAllowed)
					_currentTile = value;
				else
					throw new System.ArgumentException("The current square must not be both on an even X-axis and an even Y-axis when DiagonalTunnelingAllowed is false, to ensure we can get walls around all tunnels");
			}
		}
		
//Standard generation from base generator.		
		public byte[,] CreateMaze() {
			junctions.Clear ();
			nodes.Clear ();
			while (_tiletoTry.Count > 0) {
				// Each pass opens the current tile, then either saves it and steps to a random
				// valid neighbour, or, at a dead end, records the depth and pops back.
				Maze[(int)CurrentTile.x, (int)CurrentTile.y] = 0;
				OnTileDeleted(CurrentTile);
				List<Vector2> neighbors = GetValidNeighbors(CurrentTile);
				if (neighbors.Count > 0) {
					_tiletoTry.Push(CurrentTile);
					CurrentTile = neighbors[UnityEngine.Random.Range(0, neighbors.Count)];
				}
				else {
					UpdateFurthestPoint();
					// Popping goes through the CurrentTile setter, so the same range and parity
					// checks apply.
					CurrentTile = _tiletoTry.Pop();
				}
			}
			return Maze;
		}


		private void UpdateFurthestPoint () {
			// Reaching a dead end with 12 tiles stacked when the record is 9 sets the record to 12
			// and FurthestPoint to this tile.
			if (_tiletoTry.Count > _longestPathSoFar) {
				_longestPathSoFar = _tiletoTry.Count;
				FurthestPoint = CurrentTile;
			}
		}

		public void ResetJunctions() {
			junctions.Clear();
		}

		//	Returns the first neighbouring cell marked as part of the solution path (value 1),
		//	checking north, south, east and west in turn, along with the direction to it.
		public Vector2 GetNextSolution (Vector2 p, out MazeManager.Directions direction) {
			int s = 0;
			direction = MazeManager.Directions.Stopped;
			// Kept in the same order as NSEW, since s indexes both.
			MazeManager.Directions[] dirs = {MazeManager.Directions.North, MazeManager.Directions.South,
											 MazeManager.Directions.East, MazeManager.Directions.West};
			foreach (Vector2 n in NSEW) {
				Vector2 v = p + n;
					
				if (IsInside (v) && GetCell (v) == 1) {
					direction = dirs[s];
					return v;
				}
				s++;
			}
			//	If this is reached, it hit a dead end
			Debug.Log ("No valid move found!");
			return p;
		}

		public List<Vector2> GetExitsFromCurrent (bool notBlankValid) {
			List<Vector2> exits = new List<Vector2>();

			foreach(Vector2 n in NSEW) {
				Vector2 v = new Vector2 (_currentTile.x + n.x, _currentTile.y + n.y);
				// With notBlankValid false only open cells (0) count; with it true any non-wall
				// value, such as a solution mark, counts. There is no bounds check; this relies on
				// CurrentTile staying inside the border.
				if ((!notBlankValid && Maze[(int)v.x, (int)v.y] == 0) || 
					(notBlankValid && Maze[(int)v.x, (int)v.y] != 255))
					exits.Add (v);
			}
			return exits;
		}
		
		public List<Vector2> GetExitsFromCell (Vector2 point) {
			List<Vector2> exits = new List<Vector2>();
		
			foreach(Vector2 n in NSEW) {
				Vector2 v = new Vector2 (point.x + n.x, point.y + n.y);
				if (IsInside(v) && Maze[(int)v.x,(int)v.y] != 255)
					exits.Add (v);
			}

			return exits;
		}

		/// <summary>
		/// Sets one bit per in-grid wall neighbour in NSEW order (north 1, south 2, east 4, west
		/// 8), so walls to the north and west give 9.
		/// </summary>
		public int GetBitsForNeighbors(Vector2 point) {
			int result = 0;
			int i = 1;
			foreach (Vector2 n in NSEW) {
				Vector2 v = point + n;

				if (IsInside (v) && GetCell (v) == 255) {
					result |= i;
				}
				i <<= 1;
			}
			return result;
		}

		private List<Vector2> GetValidNeighbors(Vector2 centerTile) {
			List<Vector2> neighbors = new List<Vector2>();
			
			foreach (Vector2 n in NSEW) {
				Vector2 v = new Vector2(centerTile.x + n.x, centerTile.y + n.y);
				// Candidates need an odd coordinate, matching the CurrentTile setter, and
				// HasThreeWallsIntact rejects border cells, so stepping to one passes the setter's
				// checks.
				if (v.x%2 == 1 || v.y%2 == 1 || DiagonalTunnelingAllowed) {
					if (Maze[(int)v.x, (int)v.y] == 255 && HasThreeWallsIntact (v))
						neighbors.Add(v);
				}
			}
			return neighbors;
		}
		
		/// <summary>
		/// True when exactly three in-grid neighbours are wall; the fourth is the open tile being
		/// carved from, so opening this cell joins no other passage. A border cell has only three
		/// in-grid neighbours, one of them open, so it counts at most two and the border stays
		/// solid.
		/// </summary>
		private bool HasThreeWallsIntact(Vector2 pointToCheck) {
			int valid = 0;
			foreach (Vector2 n in NSEW) {
				Vector2 v = new Vector2(pointToCheck.x + n.x, pointToCheck.y + n.y);
				if (IsInside(v) && Maze[(int)v.x, (int)v.y] == 255)
					valid++;
			}
			return (valid == 3);
		}

		public bool IsInside(Vector2 p) {
			return (p.x >= 0 && p.y >= 0 && p.x < Width && p.y < Height);
		}
		
		/// <summary>
		/// Unlike SetCell, this does not check bounds.
		/// </summary>
		public byte GetCell(Vector2 p) {
			return Maze[(int)p.x, (int)p.y];
		}
		
		public void SetCell(Vector2 p, byte value) {
			if (IsInside(p)) {
				Maze[(int)p.x, (int)p.y] = value;
			}
		}
	}
}
