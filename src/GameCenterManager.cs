using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// Reports scores and achievements to the platform's leaderboard service, and keeps the player's
/// rank on each leaderboard once the service gives it.
/// </summary>
public static class GameCenterManager {

	//	Completing levels 10, 50 and 90, and free-play mazes of size 11, 21 and 31.
	private static string[] achievementIDs = { "level10", "level50", "level90", "freeplay11", "freeplay21", "freeplay31" };

	public static Dictionary<string, long> LeaderboardRanks = new Dictionary<string, long>();
	public static bool LeaderboardRanksUpdated;

	public static void ReportHighscore(long score, int boardIndex) {
		string boardID = GameGlobal.PBLeaderboardIDs[boardIndex];
		Social.ReportScore(score, boardID, success => {
			if (success) {
				Social.LoadScores(boardID, scores => {
					foreach (IScore s in scores) {
						if (s.value == score) {
							LeaderboardRanks[boardID] = s.rank;
							LeaderboardRanksUpdated = true;
							break;
						}
					}
				});
			}
		});
	}

	/// <summary>
	/// showBanner asks for the platform's completion banner, which only Game Center shows.
	/// </summary>
	public static void ReportAchievementsProgress(int index, float percent, bool showBanner) {
		Social.ReportProgress(achievementIDs[index], percent, success => GameGlobal.LogEvent("Achievement", achievementIDs[index]));
	}

	public static void ShowLeaderboardUI() {
		Social.ShowLeaderboardUI();
	}
}
