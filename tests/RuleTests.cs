/*
 * Tests the maze generator directly, along with the static level, score and free-play rules of
 * MazeMainPanel and FreePlayPanel. The generator tests lean on Distances, a breadth-first search
 * over GetExitsFromCell. A maze whose open cells are all reachable and whose links number one
 * fewer than its cells is a single tree, with no loops and no cut-off parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Creator = MazeCreator.MazeCreator;

/// <summary>The maze generator that every maze of the game comes from.</summary>
public class MazeCreatorTests
{
	static Creator Make(int size, int seed)
	{
		Creator maze = new Creator(size, size) { Seed = seed };
		maze.CreateMaze();
		return maze;
	}

	static Dictionary<Vector2, int> Distances(Creator maze)
	{
		// Each newly reached cell gets its parent's count plus one, and breadth-first order makes
		// that count the shortest distance from StartingPoint.
		var dist = new Dictionary<Vector2, int> { [maze.StartingPoint] = 0 };
		var queue = new Queue<Vector2>(dist.Keys);
		while (queue.Count > 0)
		{
			Vector2 p = queue.Dequeue();
			foreach (Vector2 n in maze.GetExitsFromCell(p).Where(n => !dist.ContainsKey(n)))
			{
				dist[n] = dist[p] + 1;
				queue.Enqueue(n);
			}
		}
		return dist;
	}

	[Fact]
	public void BorderAndLatticeStayWallsAndCorridorsFormOneTree()
	{
		Creator maze = Make(15, 5);
		int open = 0, links = 0;
		for (int x = 0; x < maze.Width; x++)
		{
			for (int y = 0; y < maze.Height; y++)
			{
				bool border = x == 0 || y == 0 || x == maze.Width - 1 || y == maze.Height - 1;
				if (border || (x % 2 == 0 && y % 2 == 0))
				{
					Assert.Equal(255, maze.Maze[x, y]);
				}
				if (maze.Maze[x, y] != 255)
				{
					open++;
					links += maze.GetExitsFromCell(new Vector2(x, y)).Count;
				}
			}
		}
		Assert.Equal(open, Distances(maze).Count);
		// Each link is counted from both of its ends, hence the halving: for three open cells in a
		// row the counts are 1 + 2 + 1 = 4, halved to 2, which is 3 − 1.
		Assert.Equal(open - 1, links / 2);
	}

	[Fact]
	public void ASeedRepeatsItsMaze()
	{
		Assert.Equal(Make(11, 42).Maze, Make(11, 42).Maze);
		Assert.NotEqual(Make(11, 42).Maze, Make(11, 43).Maze);
	}

	[Fact]
	public void FurthestPointIsTheDeadEndAtTheEndOfTheLongestPath()
	{
		Creator maze = Make(21, 7);
		Dictionary<Vector2, int> dist = Distances(maze);
		Assert.Equal(dist.Values.Max(), dist[maze.FurthestPoint]);
		Assert.Single(maze.GetExitsFromCell(maze.FurthestPoint));
	}

	[Fact]
	public void NeighbourQueriesReadWallsAndSolutionCells()
	{
		Creator maze = new Creator(5, 5);
		Vector2 start = new Vector2(1, 1), north = new Vector2(1, 2), east = new Vector2(2, 1);
		maze.SetCell(start, 0);
		maze.SetCell(north, 0);
		maze.SetCell(east, 1);
		maze.SetCell(new Vector2(-1, 0), 0);

		MazeManager.Directions direction;
		Assert.Equal(east, maze.GetNextSolution(start, out direction));
		Assert.Equal(MazeManager.Directions.East, direction);
		Assert.Equal(north, maze.GetNextSolution(north, out direction));
		Assert.Equal(MazeManager.Directions.Stopped, direction);

		Assert.Equal(new[] { north, east }, maze.GetExitsFromCell(start));
		// The cell holding 1 to the east is left out with false and included with true.
		Assert.Equal(new[] { north }, maze.GetExitsFromCurrent(false));
		Assert.Equal(new[] { north, east }, maze.GetExitsFromCurrent(true));
		Assert.Equal(2 | 8, maze.GetBitsForNeighbors(start));
	}

	[Fact]
	public void MazesTooSmallOrStartingOnTheLatticeAreRefused()
	{
		Assert.Throws<ArgumentException>(() => new Creator(0, 5));
		Assert.Throws<ArgumentException>(() => new Creator(5, 5, new Vector2(2, 2)));
	}
}

/// <summary>The rules of levels, scores and free play that the jobs rest on.</summary>
public class LevelRuleTests : GameTest
{
	[Fact]
	public void LevelSizesGrowEveryEightLevelsAndLevelsThreeToSevenAreBumped()
	{
		// Size is 7 + 2 × (level / 8), except that levels 3 to 7 get 9 rather than 7. So level 16
		// gives 11, and level 99 gives 7 + 2 × 12 = 31.
		Assert.Equal(new[] { 7, 7, 9, 9, 9, 11, 31 }, new[] { 0, 2, 3, 7, 8, 16, 99 }.Select(MazeMainPanel.MazeSizeForLevel));
	}

	[Fact]
	public void EachLevelHasItsOwnSeedAndTimeStepsUpEverySixLevels()
	{
		var seeds = Enumerable.Range(0, MazeMainPanel.LEVELCOUNT).Select(MazeMainPanel.SeedForLevel).ToList();
		Assert.All(seeds, s => Assert.True(s > 0));
		Assert.Equal(seeds.Count, seeds.Distinct().Count());
		// Time is 20 + 5 × (level / 6): levels 0 and 5 give 20, level 6 gives 25 and level 12
		// gives 30.
		Assert.Equal(new[] { 20f, 20f, 25f, 30f }, new[] { 0, 5, 6, 12 }.Select(MazeMainPanel.TimeForLevel));
	}

	[Fact]
	public void ScoresCountTenthsLeftAndNeverGoNegative()
	{
		// The score is five points for each whole tenth left, so 12.37 seconds is 123 tenths and
		// 615 points. ScoreForTimeTaken(5, 0) leaves 15 of level 0's 20 seconds.
		Assert.Equal(615, MazeMainPanel.ScoreForTimeLeft(12.37f));
		Assert.Equal(0, MazeMainPanel.ScoreForTimeLeft(-3f));
		Assert.Equal(MazeMainPanel.ScoreForTimeLeft(15f), MazeMainPanel.ScoreForTimeTaken(5f, 0));
	}

	[Fact]
	public void TotalScoreStopsAtTheFirstUnplayedLevel()
	{
		MazeMainPanel.bestTime = new float[] { 10f, 5f, -1f, 20f };
		MazeMainPanel.CalculateTotalScore();
		// 10 seconds gives 500 and 5 seconds gives 250; the -1 ends the sum before the 20 is
		// reached, so the total is 750.
		Assert.Equal(750, MazeMainPanel.totalScore);
	}

	[Fact]
	public void FreePlaySliderGivesEveryOddSizeFromSevenToThirtyOne()
	{
		Run("tap Free Play");
		for (int step = 0; step <= FreePlayPanel.MAZESIZESTEPS; step++)
		{
			// step / 12 gives a size of 7 + 2 × step, from 7 at step 0 to 31 at step 12. "R"
			// writes the float so that it reads back unchanged.
			Run("slide SizeSlider " + (step / 12f).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
			Assert.Equal(7 + 2 * step, FreePlayPanel.mazeSize);
			Assert.Equal(step, FreePlayPanel.FreePlayIndexForSize(FreePlayPanel.mazeSize));
		}
	}
}
