/*
 * Drives the maze game's screens and level flow from one scene-wide MonoBehaviour reachable
 * through the static instance, switching panels and tracking the current GameState. Awake loads
 * the per-level best times and Start loads the free-play best times from PlayerPrefs, then shows
 * the title page. Update dispatches on gameState: the timer runs while playing, and the fall
 * animation runs once the goal is reached. When the ball drops far enough, results are scored,
 * saved back to PlayerPrefs and reported as achievements, and the state moves to WaitForTap. The
 * static helpers derive each level's time limit, maze size, seed and score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.Detectors;

public class MazeMainPanel : MonoBehaviour 
{
    public const string        kTAPTOMOVE              = "kTTM";

    public const int           SFX_FLICKBALL           = 0;
    public const int           SFX_HITWALL             = 1;
    public const int           SFX_MAZECOMPLETE        = 2;

    public const int           STAR_FOR_LEVELWIN       = 1;

    public const int           LEVELCOUNT              = 100;
    public const int           LEVELSPERROW            = 5;
    public const int           LEVELROWS               = 20;
    /// <summary>
    /// Best remaining time per level, indexed by level number; entries at or below zero mean the
    /// level has not been cleared.
    /// </summary>
    public static float[]      bestTime                = new float[LEVELCOUNT];
    public const string        kLEVELTIMES             = "kLT";
    public const string        kBESTFPTIMES            = "kBFPT";

    /// <summary>
    /// Set by the first Awake; every static member that forwards to it needs Awake to have run.
    /// </summary>
    static public MazeMainPanel instance;

	public LevelSelectPanel    levelSelectPanel;
	public LevelCompletePanel  levelCompletePanel;
    public LevelFailedPanel    levelFailedPanel;
    public UIPanel             levelPausedPanel;
    public UIPanel             gamePlayPanel;
    public UIPanel             titleScreenPanel;
    public UIPanel             starCountPanel;
    public FreePlayPanel       freePlayPanel;
    public TutorialPanel       tutorialPanel;
    public UIPanel             starPanel;
    public UILabel             gameTitleLabel;
    public UILabel             debugLabel;          
    public UILabel             otherGameTitle;
    public UIToggle            tapToMoveToggle;
    public GameObject          exitArrow;
    
    public MazeManager         mazeManager;
	public TimeLeftTicker      timeLeftTicker;
    public UILabel             previousTimeLabel;
    public float               fallSpeed;
	
	/// <summary>
	/// Counts down from TimeForLevel in level mode and up from zero in free play, so it holds
	/// either time left or time taken.
	/// </summary>
	public static float        timeRemaining;
	public static float        previousBestFPTime;
	public static int          currentLevel;
    public static int          currentScore;
    public static int          previousScore;
    public static int          totalScore;
    public static int          previousTotalScore;
    public static bool         inFreePlayMode;
    public static bool         tapToMoveLoaded;   
    public        int          tutorialSeed                = 18;   
    public GameObject circleOverlay;                                                    
   
    private int                shaderCutoffID;
    /// <summary>
    /// Best completion times for free-play sizes, indexed by FreePlayPanel.FreePlayIndexForSize;
    /// lower is better, and zero or below means no clear yet.
    /// </summary>
    private float[]            bestFreePlayTimes;      

    public enum GameState
    {
        TitlePage,
        LevelSelect,
        MazePlaying,
        LevelFailed,
        GoalReached,
        WaitForTap,
        GamePaused,
        FreePlay,        
        TutorialMode, 
        COUNT
    }
    
    public        GameState      gameState;
	
	public static string DebugLabel
	{
		get
		{
			// Throws if used before Awake has set instance.
			return instance.debugLabel.text;
		}
		set
		{
			instance.debugLabel.text = value;
		}
	}

	private void Awake()
	{
		// Only the first instance is kept; a later one logs a warning but stays alive and its
		// fields still load.
		if (instance == null)
        {
			instance = this;
        }
        else
        {
            Debug.LogWarning("Instance already exists!");
        }

        string tmpStr = PlayerPrefs.GetString(kLEVELTIMES, "0.0");

        // Parsed with -1 as the fill value for LEVELCOUNT entries, which the rest of the class
        // reads as "not yet cleared".
        bestTime = PBInfo.ArrayFromString<float>(tmpStr, '|', LEVELCOUNT, -1f);        

        // -1 marks the shader property ID as unresolved; showCircleOverlay looks it up on first
        // use.
        shaderCutoffID = -1;                
        if (!GameGlobal.firstRun)
        {
            AdManager.resetInterstitialTime(); //don't want to show interstitial when they first open the game 
        }

        timeRemaining = 0.0f;
	}

	private void Start() 
    {
        if (starPanel != null)
        {
            starPanel.gameObject.SetActive(true);
        }

        gameTitleLabel.text = PBProjectProperties.AppTitle.ToUpper();
        

        if (otherGameTitle != null)
        {
            otherGameTitle.text = gameTitleLabel.text;
            otherGameTitle.color = gameTitleLabel.color;                                   
        }

        if (tapToMoveToggle != null)
        {
            // A missing key defaults to 1, so tap-to-move starts enabled.
            bool tmpbool = (PlayerPrefs.GetInt(MazeMainPanel.kTAPTOMOVE, 1) == 1);    
            tapToMoveLoaded = true;
            Debug.Log("Loaded value: " + tmpbool);
            tapToMoveToggle.value = tmpbool;                                                        
        }

        if (circleOverlay != null)
        {
            circleOverlay.SetActive(false);    
        }
                       
              
		// Passing true skips the interstitial and plays the circle overlay instead, so the first
		// title screen shows no ad.
		_showTitlePage(true);

        string bestFreePlayTimesStr = PlayerPrefs.GetString(kBESTFPTIMES, "-1");
        // Sized for 13 free-play sizes; startFreePlayLevel and updateGoalReached index it, so
        // Start must run before either.
        bestFreePlayTimes = PBInfo.ArrayFromString<float>(bestFreePlayTimesStr, '|', 13, -1f);
    }    

    public void showTitlePage()
    {
        _showTitlePage();
    }

    private void _showTitlePage(bool firstTime = false)
    {            
        hideAllPanels();                
        MazeManager.inputOverride = false;
        inFreePlayMode = false;                
        // Seed 0 together with autoSolveMaze lets the title screen show a maze that solves itself
        // behind the menu.
        mazeManager.seed = 0;
        mazeManager.CreateDefaultMaze();
        titleScreenPanel.gameObject.SetActive(true);
        mazeManager.autoSolveMaze = true;                 
        gameState = GameState.TitlePage;                     
        exitArrow.SetActive(true);                
        if (!firstTime) AdManager.showInterstitial();  
        else
        {
            showCircleOverlay(Vector2.zero, 0.5f, 0.25f);
        }
        
        if (starCountPanel != null)
        {
            starCountPanel.gameObject.SetActive(true);
        }
	}

    private void alertDone(int result)
    {

    }   
    
    public static void ShowCircleOverlay(Vector2 pos, float duration, float delay = 0)
    {        
        instance.showCircleOverlay(pos, duration, delay);
    }

    private void showCircleOverlay(Vector2 pos, float duration, float delay = 0)
    {                
        if (circleOverlay == null)
        {
            return;
        }

        // Resolving the ID once avoids a string lookup on every overlay.
        if (shaderCutoffID == -1)
        {
            shaderCutoffID = Shader.PropertyToID("_Cutoff");
        }                        
        circleOverlay.transform.localPosition = new Vector3(pos.x, pos.y, circleOverlay.transform.localPosition.z);        
        circleOverlay.SetActive(true);        
        // Starting the cutoff at 0 before the coroutine runs keeps a stale value from the last run
        // off screen during any delay.
        circleOverlay.renderer.material.SetFloat(shaderCutoffID, 0f);        
        StartCoroutine(updateCutoff(duration, delay));        
    }

    private IEnumerator updateCutoff(float duration, float delay)
    {   
        // A zero or negative duration would divide by zero in the ramp, so it falls back to one
        // second.
        if (duration <= 0)
        {
            duration = 1.0f;
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float elapsedTime = 0f;
        float cutoff = 0f;        

        // The cutoff rises linearly from 0 toward 1; with duration 0.5 and frames of 0.1 s it
        // takes values 0, 0.2, 0.4, 0.6, 0.8 and 1.0, then the overlay is hidden.
        while (elapsedTime <= duration)
        {
            cutoff = elapsedTime / duration;
            circleOverlay.renderer.material.SetFloat(shaderCutoffID, cutoff);           
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        circleOverlay.SetActive(false);         
    }
    
	private void hideAllPanels()
	{            
        tutorialPanel.gameObject.SetActive(false);
        freePlayPanel.gameObject.SetActive(false);
		levelCompletePanel.gameObject.SetActive(false);
        levelFailedPanel.gameObject.SetActive(false);
        levelPausedPanel.gameObject.SetActive(false);
        gamePlayPanel.gameObject.SetActive(false); 
        titleScreenPanel.gameObject.SetActive(false);
        levelSelectPanel.gameObject.SetActive(false);
        if (starCountPanel != null)
        {
            starCountPanel.gameObject.SetActive(false);
        }
	}
	
	private void Update()
	{                  
        // States with no case, such as LevelFailed, WaitForTap, GamePaused and FreePlay, do no
        // per-frame work, which is how pausing stops the timer.
        switch (gameState)
        {
            case GameState.MazePlaying:
            {                                 
                updateMazePlaying();
                break;
            }

            case GameState.GoalReached:
            {               
                updateGoalReached();
                break;
            }

            case GameState.TitlePage:
            {
                updateTitlePage();
                break;
            }

            case GameState.TutorialMode:
            {
                tutorialPanel.tutorialUpdate();
                break;
            }

            default:
            {
                break;
            }
        }                                         
	}

    private void updateTitlePage()
    {       
    }

	private void updateGoalReached()
	{                    
		Vector3 newPos = mazeManager.mazePlayer.transform.localPosition;
		
		// playerY is lowered even when dontFallDownHole stops the transform from moving, so the
		// fall-distance check below still fires after the same delay.
		mazeManager.playerY -= Time.deltaTime * fallSpeed;

        if (!mazeManager.dontFallDownHole)
        {
		    newPos.y = mazeManager.playerY;
		    mazeManager.mazePlayer.transform.localPosition = newPos;           
        }

		// This branch sets the state to WaitForTap, so scoring, saving and achievement reports
		// happen once per clear.
		if (mazeManager.playerY < mazeManager.fallDistance)
		{
            if (starCountPanel != null)
            {
              starCountPanel.gameObject.SetActive(true);  
            }
            			
            if (inFreePlayMode)
            {
                int sizeIndex = FreePlayPanel.FreePlayIndexForSize(FreePlayPanel.mazeSize);
                float bfptime = bestFreePlayTimes[sizeIndex];
                
                // With no stored time, the comparison value becomes timeRemaining + 1, so the
                // first clear always counts as a new best.
                if (bfptime <= 0)
                {
                    bfptime = timeRemaining + 1;
                }

                if (timeRemaining < bfptime)
                {   
                    // The star is only given when the size had no earlier clear; later
                    // improvements just replace the time.
                    if (bestFreePlayTimes[sizeIndex] <= 0)
                    {                        
                        StarPanelManager.UpdateCollectedStars(STAR_FOR_LEVELWIN);
                    }
                    
                    bestFreePlayTimes[sizeIndex] = timeRemaining;                    
                }                

                levelCompletePanel.gameObject.SetActive(true);
                levelCompletePanel.execute();                
                SetGameState(MazeMainPanel.GameState.WaitForTap);

                string tmpStr = PBInfo.StringFromArray<float>(bestFreePlayTimes, '|');
                PlayerPrefs.SetString(kBESTFPTIMES, tmpStr);
                PlayerPrefs.Save();

                // Achievement indices 3, 4 and 5 are tied to free-play sizes 11, 21 and 31; other
                // sizes report nothing.
                if (FreePlayPanel.mazeSize == 11)
                {
                    GameCenterManager.ReportAchievementsProgress(3, 100f, false);
                }
                else if (FreePlayPanel.mazeSize == 21)
                {
                    GameCenterManager.ReportAchievementsProgress(4, 100f, false);
                }
                else if (FreePlayPanel.mazeSize == 31)
                {
                    GameCenterManager.ReportAchievementsProgress(5, 100f, false);
                }
            }
            else 
            {            
                // Level mode compares scores rather than raw times, so a faster clear is only
                // stored when it raises the score by at least one 0.1 s step.
                currentScore = ScoreForTimeLeft(timeRemaining);                        
                if (currentScore > previousScore)
                {
                    // bestTime is read before it is overwritten, so the star goes only to a first
                    // clear.
                    if (bestTime[currentLevel] <= 0)
                    {
                        StarPanelManager.UpdateCollectedStars(STAR_FOR_LEVELWIN);
                    }
                                        
                    bestTime[currentLevel] = timeRemaining;
                }
			    
                levelCompletePanel.gameObject.SetActive(true);
                levelCompletePanel.execute();
                SetGameState(MazeMainPanel.GameState.WaitForTap);
                               
                // currentLevel is zero-based, so these are the 10th, 50th and 90th levels, mapped
                // to achievement indices 0, 1 and 2.
                if (currentLevel == 9)
                {
                    GameCenterManager.ReportAchievementsProgress(0, 100f, false);
                }
                else if (currentLevel == 49)
                {
                    GameCenterManager.ReportAchievementsProgress(1, 100f, false);
                }
                else if (currentLevel == 89)
                {
                    GameCenterManager.ReportAchievementsProgress(2, 100f, false);
                }

                string tmpStr = PBInfo.StringFromArray<float>(bestTime, '|');
                PlayerPrefs.SetString(kLEVELTIMES, tmpStr);
                PlayerPrefs.Save();
            }
        }
	}

    public void FreePlayButtonTapped()
    {
        // While the current skin is locked and the star panel exists, free play stays closed and
        // the unlock options are shown.
        if ((starPanel != null) && StarPanelManager.CurrentSkinLocked())
        {
            StarPanelManager.ShowOptionsToUnlockCurrentSkin();
        }
        else
        {
            hideAllPanels();
            freePlayPanel.gameObject.SetActive(true);
            SetGameState(MazeMainPanel.GameState.FreePlay);
            PBInfo.LogEvent("FreePlayButtonTapped");
        }
    }

	public void LevelCompleteTapped()
	{	
        PBInfo.LogEvent("LevelCompleteTapped");
        // Leaving the results screen is blocked the same way while the skin is locked, as long as
        // this object is active.
        if ((starPanel != null) && StarPanelManager.CurrentSkinLocked() && (gameObject.activeInHierarchy))
        {                        
            StarPanelManager.ShowOptionsToUnlockCurrentSkin();
            return;
        }
        
		hideAllPanels();

        // In free play, control goes back to the size picker instead of level select.
        if (inFreePlayMode)
        {
            FreePlayButtonTapped();
        }
        else
        {            
            levelSelectPanel.gameObject.SetActive(true);
            levelSelectPanel.execute();
        }

        AdManager.showInterstitial();       
	}

    IEnumerator showInterstitialAfterDelay(float delay)
    {   
        yield return new WaitForSeconds(delay);
    }
	
    public void ShowTutorialTapped()
    {
        hideAllPanels();
        SetGameState(MazeMainPanel.GameState.TutorialMode);
        PBInfo.LogEvent("ShowTutorialTapped");

        // The fixed tutorialSeed with a 7x7 maze gives the tutorial the same layout every time.
        mazeManager.seed = tutorialSeed;
        mazeManager.CreateMaze(7, 7);
        tutorialPanel.tutorialStart();        
        tutorialPanel.gameObject.SetActive(true);
    }

    public void PauseTapped()
    {        
        // Toggles between playing and paused; taps in any other state are ignored.
        if (CurrentGameState() == GameState.MazePlaying)
        {
            SetGameState(GameState.GamePaused);
            levelPausedPanel.gameObject.SetActive(true);
        }
        else if (CurrentGameState() == GameState.GamePaused)
        {
            SetGameState(GameState.MazePlaying);
            levelPausedPanel.gameObject.SetActive(false);
        }        
    }

	private void updateMazePlaying()
	{                                            
        if (inFreePlayMode)
        {
            // Free play has no limit, so time counts up and the player can never fail.
            timeRemaining += Time.deltaTime;
			timeLeftTicker.timeRemaining = timeRemaining;
        }
        else if (timeRemaining > 0)
		{
			timeRemaining -= Time.deltaTime;
			timeLeftTicker.timeRemaining = timeRemaining;			
			
			if (timeRemaining <= 0)
			{
                SetGameState(GameState.LevelFailed);
                levelFailedPanel.gameObject.SetActive(true);
                levelFailedPanel.execute();                				
			}			
		}			
	}

    public void startFreePlayLevel()
    {        
        // Seed 0 is passed for every free-play maze, as on the title screen.
        instance.mazeManager.seed = 0;
        instance.mazeManager.CreateMaze(FreePlayPanel.mazeSize, FreePlayPanel.mazeSize);

        hideAllPanels();
        timeRemaining = 0.0f;
        
       
        timeLeftTicker.changeColor = false;
        // Read before play starts, so the label shows the record that existed before this attempt.
        previousBestFPTime = bestFreePlayTimes[FreePlayPanel.FreePlayIndexForSize(FreePlayPanel.mazeSize)];
                    
        if (previousBestFPTime <= 0)
        {
            previousTimeLabel.gameObject.SetActive(false);          
        }
        else
        {
            previousTimeLabel.gameObject.SetActive(true);
            // "N1" formats with one decimal place, for example 12.3.
            previousTimeLabel.text = previousBestFPTime.ToString("N1");
        }

        gamePlayPanel.gameObject.SetActive(true);
        inFreePlayMode = true;        
        
        SetGameState(GameState.MazePlaying);
        
        GameGlobal.IncrementEvent("MazeLevels", "FreeSize:" + FreePlayPanel.mazeSize);
    }

	public static void StartLevel(int level)
	{	
		instance.startLevel(level);
	}
	
	private void startLevel(int level)
	{		                        		
        inFreePlayMode = false;
		currentLevel = level;            
		currentScore = 0;		
        
		// The seed must be set before CreateMaze so that each level gets the same layout on every
		// visit.
		int size = MazeSizeForLevel(level);
		mazeManager.seed = SeedForLevel(level);		
		mazeManager.CreateMaze(size, size);
		              
        levelSelectPanel.gameObject.SetActive(false);
        timeRemaining = TimeForLevel(level);
  				
        timeLeftTicker.changeColor = true;

		// bestTime is still -1 for an uncleared level, which hides the label and makes
		// previousScore 0 below.
		float prevTime = bestTime[currentLevel];

        if (prevTime > 0)
        {
            previousTimeLabel.gameObject.SetActive(true); 
		    previousTimeLabel.text = prevTime.ToString("N1");
        }
        else
		{
			previousTimeLabel.gameObject.SetActive(false);
		}
        
        gamePlayPanel.gameObject.SetActive(true);        

        previousScore = ScoreForTimeLeft(prevTime);               
        // Taken before the level is played, so previousTotalScore holds the total as it was at the
        // start of the level.
        CalculateTotalScore();		
        previousTotalScore = totalScore;
        
        SetGameState(GameState.MazePlaying);

        if (PBProjectProperties.CheatMode)
        mazeManager.autoSolveMaze = true;
        
        GameGlobal.IncrementEvent("MazeLevels", "Level:" + (level + 1));
	}

    public void gameCenterTapped()
    {
        GameCenterManager.ShowLeaderboardUI();
    }

	public static GameState CurrentGameState()
	{
		return instance.gameState;
	}
     
	public static void SetGameState(GameState newState)
	{
        instance.gameState = newState;
	}

    public static float TimeForLevel(int level)
    {
        // Grows by five rows every six levels and scales by the maze speed; for level 13, 13/6 is
        // 2, so (20 + 10) * 5 = 150, giving 15 s with an InitialSpeed of 10.
        return (LEVELROWS + (5 * (level / 6))) * 5.0f / instance.mazeManager.InitialSpeed;
    }

    public static int ScoreForTimeLeft(float timeLeft)
    {            
        // Counts whole tenths of a second at 5 points each; 12.37 s gives 123 * 5 = 615, and any
        // negative time gives 0.
        return Mathf.Max(0, (int)(timeLeft * 10.0f) * 5);
    }

    public static int ScoreForTimeTaken(float timeTaken, int level)
    {        
        // Turns an elapsed time into time left against the level's limit, so overrunning the limit
        // scores 0.
        return ScoreForTimeLeft(TimeForLevel(level) - timeTaken);        
    }    
    
    public static int SeedForLevel(int level)
    {
        // Level numbers are shifted by one so that no level gets seed 0, which the title screen
        // and free play use.
        return (level + 1) * MazeManager.MazeSeedBase;
    }

    public static int MazeSizeForLevel(int level)
    {       
        // The size grows by 2 every eight levels and is always odd: levels 0-2 are 7, 3-7 get a
        // bump to 9, 8-15 are 9, 16-23 are 11, and level 99 is 12 * 2 + 7 = 31.
        int sizeFactor = level / 8;
        int size = (sizeFactor * 2) + 7;  

        if (level > 2 && level < 8)
        {
            size += 2;
        }

        return size;
    }    

    public static void CalculateTotalScore()
    {
        int tmpScore = 0;
	    // Summing stops at the first negative entry, so levels after the first unplayed one are
	    // not counted even if they have times; an entry of exactly 0 adds nothing but does not
	    // stop the sum.
	    foreach (var time in bestTime) 
        {
		    if (time < 0.0f) 
            {
			    break;
		    }
		
		    tmpScore += ScoreForTimeLeft(time);
	    }

	    totalScore = tmpScore;    
    }    
}
