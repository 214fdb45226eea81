/*
 * Each test plays the game through text commands passed to Run, such as "tap Play", "wait 1.1" or
 * "slide SizeSlider 0.5", or by stepping frames with Host.Frames. It then checks the game state,
 * the text the commands return, and what was saved or printed. Restart, optionally given key and
 * value pairs, relaunches the game, which is how a test shows that something survives between
 * launches. The store tests run each action once before Unibiller.ApprovePurchasesForTest and
 * again after it, so their two halves must stay in that order.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Unibill;
using UnityEngine;
using Xunit;

/// <summary>One test a job, driven through the example's scene as a player would.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void TitlePageSolvesItsDemoMazeAndStartsAnother()
	{
		Assert.Equal(MazeMainPanel.GameState.TitlePage, State);
		Assert.True(Maze.autoSolveMaze);
		// Child 0 of wallHolder marks the current maze: when the demo reaches the hole and a new
		// maze is built, this child is replaced.
		Transform firstWall = Maze.wallHolder.GetChild(0);
		Vector3 start = Critter.localPosition;
		Host.Frames(10);
		Assert.NotEqual(start.ToString(), Critter.localPosition.ToString());
		for (int i = 0; i < 3000 && Maze.wallHolder.GetChild(0) == firstWall; i++)
		{
			Host.Frames(1);
		}
		Assert.NotSame(firstWall, Maze.wallHolder.GetChild(0));
		Assert.True(Maze.autoSolveMaze);
	}

	[Fact]
	public void LevelSelectUnlocksOnlyTheFirstLevel()
	{
		string output = Run("tap Play");
		// With nothing saved, only the first cell shows a time, marked *NEW*. The second level has
		// no time line and cannot be tapped.
		Assert.Contains("00_00.Time: *NEW*", output);
		Assert.DoesNotContain("00_01.Time", output);
		Assert.False(Host.Tap("00_01"));
		Assert.True(Host.Tap("00_00"));
		Assert.Equal(MazeMainPanel.GameState.MazePlaying, State);
	}

	[Fact]
	public void LevelSelectCentresOnTheLastLevelPlayed()
	{
		// Thirty saved times of 9 go under kLT. The cell names fit five levels to a row, so 05_04
		// is the thirtieth level, at index 29, which the view centres on. 06_00 is the next level,
		// and it is open.
		Restart(("kLT", string.Join("|", System.Linq.Enumerable.Repeat("9", 30))));
		Run("tap Play");
		Transform view = GameObject.Find("ScrollView").transform;
		Assert.Equal(view.parent.position.y, GameObject.Find("05_04").transform.position.y, 3);
		Assert.True(Host.Tap("06_00"));
	}

	[Fact]
	public void PlayingALevelToTheHoleScoresAndKeepsTheBestTime()
	{
		Run("tap Play", "tap 00_00");
		string output = SwipeToHole() + Run("wait 0.1");
		// The time left is read after the level ends, and the expected texts are built from it
		// with ScoreForTimeLeft, so the checks do not depend on how long the swipes took.
		float time = MazeMainPanel.timeRemaining;
		Assert.Equal(MazeMainPanel.GameState.WaitForTap, State);
		Assert.Contains("Level 1 Completed!", output);
		Assert.Contains("Level Score: " + MazeMainPanel.ScoreForTimeLeft(time).ToString("N0"), output);
		Assert.Contains("*NEW BEST* / Total Score: " + MazeMainPanel.ScoreForTimeLeft(time).ToString("N0") + " /  / Global Ranking: #1", output);
		// A first clear gives one star; the replay after Restart shows the previous best and gives
		// none.
		Assert.Contains("StarCount: x1", output);

		Restart();
		// After Restart, the best time comes back from saved data and shows on the cell to one
		// decimal.
		Assert.Contains("00_00.Time: " + time.ToString("N1"), Run("tap Play"));
		Run("tap 00_00");
		output = SwipeToHole();
		Assert.Contains("Previous Best Score: " + MazeMainPanel.ScoreForTimeLeft(time).ToString("N0"), output);
		Assert.DoesNotContain("StarCount: x", output);
	}

	[Fact]
	public void TimeRunsOut()
	{
		Run("tap Play", "tap 00_00");
		// Level 0 allows 20 seconds, so at 19 the level is still running with the time label red,
		// and 1.1 seconds more take it past the limit.
		Run("wait 19");
		Assert.Equal(MazeMainPanel.GameState.MazePlaying, State);
		Assert.Equal(Color.red, GameObject.Find("Time").GetComponent<UILabel>().color);
		string output = Run("wait 1.1");
		Assert.Contains("Time Expired!", output);
		Assert.Equal(MazeMainPanel.GameState.LevelFailed, State);
		Assert.Contains("-- LevelSelectPanel", Run("tap OK"));
	}

	[Fact]
	public void PauseStopsTheClockAndTheCritter()
	{
		Run("tap Play", "tap 00_00", "tap Pause");
		float time = MazeMainPanel.timeRemaining;
		Vector3 at = Critter.localPosition;
		// While the game is paused, a swipe and three seconds change neither the clock nor the
		// critter's position.
		Run("swipe right", "wait 3");
		Assert.Equal(time, MazeMainPanel.timeRemaining);
		Assert.Equal(at.ToString(), Critter.localPosition.ToString());
		Run("tap Resume", "wait 1");
		// After resuming, one second must take at least 0.9 off the clock.
		Assert.True(MazeMainPanel.timeRemaining < time - 0.9f);
	}

	[Fact]
	public void FreePlayKeepsSizeAndBestTimeAndGivesOneStar()
	{
		Assert.Contains("Maze Size: 7", Run("tap Free Play"));
		// Slider 0.5 is step 6 of 12, and 7 + 2 × 6 gives 19; the value 0.5 itself is saved under
		// kFPS.
		Assert.Contains("Maze Size: 19", Run("slide SizeSlider 0.5"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("kFPS"));
		Run("slide SizeSlider 0", "tap Start", "wait 0.5");
		Assert.True(MazeMainPanel.timeRemaining > 0.4f);
		string output = SwipeToHole();
		float time = MazeMainPanel.timeRemaining;
		Assert.Contains("Free Play Level Completed", output);
		Assert.Contains("Maze Size: 7 x 7", output);
		Assert.Contains("StarCount: x1", output);
		// The best free-play time is saved under kBFPT as invariant-culture text followed by a
		// bar.
		Assert.StartsWith(time.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|", PlayerPrefs.GetString("kBFPT"));

		Run("tap Continue", "tap Start");
		output = SwipeToHole();
		// The second run shows the previous best to two decimals and gives no star.
		Assert.Contains("Previous Best Time: " + time.ToString("N2"), output);
		Assert.DoesNotContain("StarCount: x", output);
	}

	[Fact]
	public void TutorialHintsThenReturnsToTheTitlePage()
	{
		Assert.Contains("Swipe, or tap beside the puppy", Run("tap Tutorial"));
		// Done cannot be tapped until the tutorial maze has been solved.
		Assert.False(Host.Tap("Done"));
		UILabel hint = GameObject.Find("Hint").GetComponent<UILabel>();
		BeginSwipe(0, 200);
		Assert.StartsWith("A run stops where the way divides", hint.text);
		SwipeToHole();
		Assert.StartsWith("Well done!", hint.text);
		Assert.True(Maze.mazePlayer.GetComponent<Animator>().GetBool("JumpDown"));
		Run("tap Done");
		Assert.Equal(MazeMainPanel.GameState.TitlePage, State);
	}

	[Fact]
	public void PuppiesUnlockWithStarsAtRisingCosts()
	{
		Restart(("kCC43", "23"));
		Assert.Contains("PuppyName: Pepper", Run("tap Next"));
		Assert.Contains("ALERT Unlock New Puppy?: You need at least 25 stars", Run("tap Unlock"));
		Assert.DoesNotContain("-- GetStarsPanel", Run("tap AlertRight"));
		// A locked puppy keeps the player on the level-complete screen until it is unlocked there.
		Run("tap Play", "tap 00_00");
		SwipeToHole();
		// With the selected puppy still locked, Continue raises an unlock alert whose right button
		// reads Maybe Later and whose left button opens Get Stars.
		Assert.Contains("[AlertRight: Maybe Later]", Run("wait 0.1", "tap Continue"));
		Assert.Contains("-- GetStarsPanel", Run("tap AlertLeft"));
		UnityEngine.Advertisements.Advertisement.SkipNextAdForTest();
		// The first ad is skipped and adds nothing. The second brings the count from 23, plus one
		// for clearing 00_00, to the 25 the first unlock needs.
		Assert.DoesNotContain("StarCount: x25", Run("tap Watch Ad"));
		string output = Run("tap Watch Ad");
		Assert.Contains("[ad]", printed.ToString());
		Assert.Contains("ALERT Puppy Unlocked", output);
		Assert.Equal(3, PlayerPrefs.GetInt("kUC73"));
		Assert.Contains("-- LevelSelectPanel", Run("tap AlertLeft", "tap Continue"));
		Assert.Contains("Padlock shown", Run("tap Back", "tap Next"));
		Assert.Contains("You need at least 50 stars", Run("tap Unlock"));
	}

	[Fact]
	public void BuyingStarsEndsUnpaidUnlessTheStoreIsApproved()
	{
		Run("wait 3.5", "tap Get Stars");
		// Until the store is approved, buying fails and the count under kCC43 stays 0.
		Assert.Contains("ALERT Purchase Failed: Unable to complete purchase", Run("tap Buy"));
		Assert.Equal(0, ObscuredPrefs.GetInt("kCC43", 0));

		Unibiller.ApprovePurchasesForTest();
		// Next cannot be tapped while the Get Stars panel stays open.
		Assert.Contains("nothing to tap: Next", Run("tap AlertLeft", "tap Next"));
		// After Cancel, the test steps to a locked puppy and buys: 25 stars arrive and the puppy
		// is unlocked.
		string output = Run("tap Cancel", "tap Next", "tap Get Stars", "tap Buy");
		Assert.Contains("ALERT Stars Purchased: Thank you for your purchase, your puppy has been unlocked", output);
		Assert.Contains("StarCount: x25", output);
	}

	[Fact]
	public void RemoveAdsAndRestoreEndUnpaidUnlessTheStoreIsApproved()
	{
		Assert.Contains("ALERT Unable to Restore", Run("tap Restore"));
		Assert.Contains("ALERT Purchase Failed", Run("tap AlertLeft", "wait 3.5", "tap Remove Ads"));
		Assert.True(GameGlobal.hasAds);

		Unibiller.ApprovePurchasesForTest();
		Assert.Contains("ALERT Purchase Completed", Run("tap AlertLeft", "tap Remove Ads"));
		Assert.False(GameGlobal.hasAds);
		Assert.Null(GameObject.Find("Remove Ads"));
		Assert.Contains("ALERT Items Restored: 1 items", Run("tap AlertLeft", "tap Restore"));
		// Restart keeps hasAds false, which shows the removal was saved.
		Restart();
		Assert.False(GameGlobal.hasAds);
	}

	[Fact]
	public void ShareSendsAScreenshot()
	{
		Run("tap Play", "tap 00_00");
		SwipeToHole();
		Run("tap Share", "wait 1");
		Assert.Contains("[share] Check out my 'Maze Game' score", printed.ToString());
		Assert.True(File.Exists(Path.Combine(dataPath, "screenshot.png")));
		Assert.False(ShareButton.isSharing);
	}

	[Fact]
	public void LeaderboardShowsScoresAndAchievements()
	{
		// Nine saved times open 01_04, the tenth level at index 9, and clearing it earns level10
		// in full.
		Restart(("kLT", "9|9|9|9|9|9|9|9|9"));
		Run("tap Play", "tap 01_04");
		SwipeToHole();
		Run("tap Continue", "tap Back", "tap Leaderboard");
		Assert.Contains("Leaderboard TotalScore: ", printed.ToString());
		Assert.Contains("Achievement level10: 100%", printed.ToString());
	}

	[Fact]
	public void InterstitialsWaitOnLaterLaunches()
	{
		Run("tap Play", "tap 00_00");
		SwipeToHole();
		Run("tap Continue");
		Assert.Contains("[ad]", printed.ToString());

		Restart();
		printed.GetStringBuilder().Clear();
		Run("tap Play", "tap 00_00", "tap Pause", "tap Quit");
		Assert.DoesNotContain("[ad]", printed.ToString());
		// On a later launch no ad shows right away; after 90 seconds, opening level select and
		// going back shows one.
		Run("wait 90", "tap Play", "tap Back");
		Assert.Contains("[ad]", printed.ToString());
	}

	[Fact]
	public void TapToMoveIsSavedAndMovesTheCritter()
	{
		Assert.Equal(-1, PlayerPrefs.GetInt(MazeMainPanel.kTAPTOMOVE, -1));
		Assert.Contains("TapToMove: off", Run("tap TapToMove"));
		Assert.Equal(0, PlayerPrefs.GetInt(MazeMainPanel.kTAPTOMOVE));
		Restart();
		Assert.False(Maze.tapToMove);

		Run("tap Play", "tap 00_00");
		Vector3 start = Critter.localPosition;
		// This touch lands 100 screen pixels to the right of the critter. With tap-to-move off it
		// moves nothing; once the toggle is switched back on, the same touch moves the critter.
		Vector3 beside = Camera.main.WorldToScreenPoint(Critter.position) + new Vector3(100, 0, 0);
		string touch = "touch " + beside.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + beside.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
		Run(touch);
		Assert.Equal(start.ToString(), Critter.localPosition.ToString());
		Run("tap Pause", "tap Quit", "tap TapToMove", "tap Play", "tap 00_00", touch);
		Assert.NotEqual(start.ToString(), Critter.localPosition.ToString());
	}

	[Fact]
	public void CritterTurnsWalksWithFootstepsAndIdles()
	{
		Run("tap Play", "tap 00_00");
		Transform critter = Critter.GetChild(0);
		Animation animation = critter.GetComponentInChildren<Animation>();
		Transform shadow = critter.GetChild(1);
		Run("wait 0.5");
		// A swipe to the right turns the critter to 90 degrees about y, plays move and starts the
		// footsteps.
		BeginSwipe(200, 0);
		Host.Frames(5);
		Assert.Equal(90, critter.localEulerAngles.y);
		Assert.True(animation.IsPlaying("move"));
		Assert.True(critter.GetComponent<AudioSource>().isPlaying);
		// The test waits up to 300 frames for the run to stop, after which the critter faces 0
		// again and the footsteps stop.
		for (int i = 0; i < 300 && Maze.movingDirection != MazeManager.Directions.Stopped; i++)
		{
			Host.Frames(1);
		}
		Assert.Equal(0, critter.localEulerAngles.y);
		Assert.False(critter.GetComponent<AudioSource>().isPlaying);
		Run("wait 1.8");
		Assert.True(animation.IsPlaying("idle"));
		Run("wait 0.3");
		Assert.True(animation.IsPlaying("idle2"));
		Assert.Equal(1.3f, shadow.localScale.x);
		Run("wait 1.7");
		Assert.True(animation.IsPlaying("idle2"));
		Run("wait 0.4");
		Assert.True(animation.IsPlaying("idle"));
		Assert.Equal(1f, shadow.localScale.x);
	}

	[Fact]
	public void CelebratingCopyTurnsBetweenItsClipEvents()
	{
		Run("tap Play", "tap 00_00");
		SwipeToHole();
		GameObject copy = GameObject.Find("Player Decoration");
		Assert.False(copy.GetComponentInChildren<CritterController>().enabled);
		Transform skin = copy.GetComponentInChildren<Animation>().transform;
		Assert.Equal(0, skin.localEulerAngles.y);
		Run("wait 0.8");
		float turned = skin.localEulerAngles.y;
		// The copy's skin turns during the first 1.4 seconds and then holds still, while the real
		// player's skinHolder stays at 0.
		Assert.NotEqual(0, turned);
		Run("wait 0.6");
		float stopped = skin.localEulerAngles.y;
		Run("wait 0.3");
		Assert.Equal(stopped, skin.localEulerAngles.y);
		Assert.Equal(0, Maze.mazePlayer.skinHolder.transform.localEulerAngles.y);
	}

	[Fact]
	public void CameraStaysAboveItsFloor()
	{
		Camera.main.transform.position = new Vector3(0, 1, 0);
		Host.Frames(1);
		Assert.Equal(2.3f, Camera.main.transform.position.y);
	}

	[Fact]
	public void LevelSelectRescalesWhenTheScreenTurns()
	{
		Run("tap Play");
		Transform grid = GameObject.Find("Grid").transform;
		Assert.Equal(0.9f, grid.localScale.x, 3);
		Run("rotate");
		Assert.Equal(1.6f, grid.localScale.x, 3);
	}

	[Fact]
	public void PurchasesStillWorkAfterResumingFromPause()
	{
		Run("wait 3.5", "pause", "resume", "tap Get Stars");
		Assert.Contains("ALERT Purchase Failed", Run("tap Buy"));
	}
}
