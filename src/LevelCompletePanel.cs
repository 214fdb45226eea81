/*
 * Fills the level-complete panel when execute is called and later appends a leaderboard rank.
 * execute replaces any earlier decoration with a copy of the maze's player character playing a
 * celebration clip. It then writes either the free-play time and maze size, or the level, best and
 * total scores, into the labels. The total-score text is kept in lastTotalScoreText so Update can
 * add the global rank once GameCenterManager flags that ranks arrived.
 */
using System;
using UnityEngine;

public class LevelCompletePanel : MonoBehaviour
{
	private const string titleText = "Level {0} Completed!";
	/// <summary>
	/// N0 groups thousands with no decimals, so 12345 shows as 12,345; bracketed hex codes are NGUI
	/// colour tags closed by [-].
	/// </summary>
	private const string scoreText = "Level Score: {0:N0}";
	private const string previousScoreText = "Previous Best Score: {0:N0}";
	private const string totalScoreText = "Total Score: {0:N0}";
	private const string FPpreviousTimeText = "\n\nPrevious Best Time: [00FF00]{0:N2}[-]";
	private const string FPtimeText = "Completed in [8FBEFF]{0:N2}[-] seconds" ;
	/// <summary>
	/// The single argument fills both slots, so a size of 9 reads 9 x 9.
	/// </summary>
	private const string FPsizeText = "[FFFF00]Maze Size: {0} x {0}[-]";
	
	private const string WINNING_ANIM = "A_play";
	
	public UILabel titleLabel;
	public UILabel scoreLabel;
	public UILabel totalScoreLabel;
	public UILabel newPupLabel;
	
	public GameObject critterHolder;

	private Animation critterAnimation;
	private Transform critterTransform;
	private float clipLength;
	/// <summary>
	/// Set once the turn events are on the clip; they are attached to the clip itself rather than
	/// to this copy, so adding them on every execute would pile up duplicate events.
	/// </summary>
	private bool eventsAdded;
	
	private string lastTotalScoreText;
	
	
	public void execute () {

		if (newPupLabel != null && newPupLabel.gameObject.activeInHierarchy) {
			newPupLabel.gameObject.SetActive(false);
		}

		//	Create critter in celebration mode
		PBInfo.DestoryAllChildren(critterHolder.transform);
		critterAnimation = null;
		critterTransform = null;
		GameObject critterObject;

		critterObject = NGUITools.AddChild(critterHolder, MazeManager.MazeManagerInstance.mazePlayer.gameObject);
		if (critterObject != null) {
			critterTransform = critterObject.transform;
			
			critterObject.name = "Player Decoration";
			critterTransform.localPosition = new Vector3(0,0,-0.6f);
			critterTransform.localEulerAngles = Vector3.zero;
			PBInfo.MoveToLayer(critterTransform, UICamera.mainCamera.gameObject.layer);
			
			CritterController critterController = critterObject.GetComponentInChildren<CritterController>();
			if (critterController != null) {
				// Left enabled, the copied controller would keep steering the copy from the live
				// maze direction state; -180 about Y turns it around.
				critterController.enabled = false;
				critterController.transform.localEulerAngles = new Vector3(0, -180, 0);
			}
			critterAnimation = critterObject.GetComponentInChildren<Animation>();
			if (critterAnimation != null) {
				critterAnimation.Play(WINNING_ANIM);

				if (!eventsAdded) {
					// triggerTurn fires 0.6 s and stopTurn 1.3 s into the A_play clip.
					AnimationEvent animationEvent = new AnimationEvent();
					animationEvent.functionName = "triggerTurn";
					animationEvent.time = .6f;
					critterAnimation[WINNING_ANIM].clip.AddEvent(animationEvent);
					
					animationEvent = new AnimationEvent();
					animationEvent.functionName = "stopTurn";
					animationEvent.time = 1.3f;
					critterAnimation[WINNING_ANIM].clip.AddEvent(animationEvent);
					
					eventsAdded = true;
				}
			}
		}
		
		
		if (MazeMainPanel.inFreePlayMode) {
			titleLabel.text = "Free Play Level Completed";
			
			scoreLabel.enabled = true;
			totalScoreLabel.enabled = true;
			
			scoreLabel.text = String.Format(FPtimeText, MazeMainPanel.timeRemaining);
			if (MazeMainPanel.timeRemaining < MazeMainPanel.previousBestFPTime)
				scoreLabel.text += "\n[FF0000]*NEW BEST*[-]";
				
			totalScoreLabel.text = String.Format(FPsizeText, FreePlayPanel.mazeSize);
			// The previous-best line is added only when a positive best time exists.
			if (MazeMainPanel.previousBestFPTime > 0)
				totalScoreLabel.text += String.Format(FPpreviousTimeText, MazeMainPanel.previousBestFPTime);
				
		}
		else {
			titleLabel.text = String.Format(titleText, MazeMainPanel.currentLevel + 1);			
			if (MazeMainPanel.currentScore > MazeMainPanel.previousScore) {
				// A first clear, with a previous score of 0, shows the score without the NEW BEST
				// marker.
				if (MazeMainPanel.previousScore > 0)
					scoreLabel.text = "[FF0000]*NEW BEST*[-]\n" + String.Format(scoreText, MazeMainPanel.currentScore);
				else
					scoreLabel.text = String.Format(scoreText, MazeMainPanel.currentScore);
			}
			else {
				scoreLabel.text = String.Format(previousScoreText, MazeMainPanel.previousScore);
			}
			
			//	Now update total score. DO NOT do this in free play mode, as this would overwrite
			//	the accrued total score.
			MazeMainPanel.CalculateTotalScore();
			
			// Kept separately from the label so Update can rebuild the label with a rank appended
			// without stacking one rank on another.
			if (MazeMainPanel.totalScore > MazeMainPanel.previousTotalScore) {
				lastTotalScoreText = "[FF0000]*NEW BEST*[-]\n" + String.Format(totalScoreText, MazeMainPanel.totalScore);
			}
			else {
				lastTotalScoreText = String.Format(totalScoreText, MazeMainPanel.totalScore);
			}
			totalScoreLabel.text = lastTotalScoreText;
			
			GameCenterManager.ReportHighscore(MazeMainPanel.totalScore, 0);
			
			scoreLabel.enabled = true;
			totalScoreLabel.enabled = true;
		}
		
		if (newPupLabel != null) {
			// The new-pup label, hidden at the start of execute, reappears only when
			// StarPanelManager reports an unlocked skin.
			if (StarPanelManager.CheckForUnlockedSkin(true)) {
				newPupLabel.gameObject.SetActive(true);
			}
		}
	}

	void Update () {
		// Polled every frame and cleared after use, so the rank is written once per update; rank
		// 1234 appears as #1,234.
		if (GameCenterManager.LeaderboardRanksUpdated) {
			long newRank;
			if (GameCenterManager.LeaderboardRanks.TryGetValue(GameGlobal.PBLeaderboardIDs[0],
			                                                   out newRank))
			{
				totalScoreLabel.text = lastTotalScoreText + "\n\n[00FFFF]Global Ranking: #" + newRank.ToString("N0");
			}
			GameCenterManager.LeaderboardRanksUpdated = false;
		}
	}
}
