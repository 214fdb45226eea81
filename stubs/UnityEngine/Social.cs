// Stand-in for Unity's Social API, the leaderboards and achievements that Google Play Games serves
// on a phone. The service is not rebuilt: it keeps the scores and progress reported on this machine,
// and a leaderboard ranks its scores by value.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		long value { get; }
		int rank { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class Score : IScore
		{
			public long value { get; set; }
			public int rank { get; set; }
		}

		static Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
		static Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!boards.ContainsKey(board))
			{
				boards[board] = new List<long>();
			}
			boards[board].Add(score);
			boards[board].Sort((a, b) => b.CompareTo(a));
			callback(true);
		}

		/// <summary>The board's scores, highest first, each with its rank.</summary>
		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			List<IScore> scores = new List<IScore>();
			if (boards.ContainsKey(board))
			{
				foreach (long v in boards[board])
				{
					scores.Add(new Score { value = v, rank = scores.Count + 1 });
				}
			}
			callback(scores.ToArray());
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double old;
			achievements.TryGetValue(achievementID, out old);
			achievements[achievementID] = Math.Max(old, progress);
			callback(true);
		}

		/// <summary>Prints each leaderboard and the achievements' progress.</summary>
		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards and achievements reported in this run:");
			foreach (KeyValuePair<string, List<long>> board in boards)
			{
				Console.WriteLine("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value));
			}
			foreach (KeyValuePair<string, double> a in achievements)
			{
				Console.WriteLine("Achievement " + a.Key + ": " + a.Value + "%");
			}
		}
	}
}
