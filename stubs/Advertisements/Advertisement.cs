// Stand-in for the Unity Ads service. No ad network is reached: Show prints that an ad played and
// reports it watched, or skipped after a test's own call to SkipNextAdForTest.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool allowPrecache;
		static bool skipNext;
		public static bool isInitialized { get; private set; }
		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android; } }

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool isReady(string zoneId = null)
		{
			return isInitialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Console.WriteLine("[ad] an ad played" + (zoneId != null ? " in zone " + zoneId : "") + (skipNext ? " and was skipped" : ""));
			ShowResult result = skipNext ? ShowResult.Skipped : ShowResult.Finished;
			skipNext = false;
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}

		public static void SkipNextAdForTest()
		{
			skipNext = true;
		}
	}
}
