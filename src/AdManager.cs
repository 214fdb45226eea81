using UnityEngine;
using UnityEngine.Advertisements;


/// <summary>
/// Shows interstitial ads while the game has ads, no sooner than INTERSTITIAL_WAIT seconds after
/// the last one or after the wait was restarted.
/// </summary>
public static class AdManager {

	public const float INTERSTITIAL_WAIT = 90f;

	private static float nextInterstitialTime;

	public static void resetInterstitialTime() {
		nextInterstitialTime = Time.time + INTERSTITIAL_WAIT;
	}

	public static void showInterstitial() {
		if (GameGlobal.hasAds && Time.time >= nextInterstitialTime && Advertisement.isReady()) {
			Advertisement.Show();
			resetInterstitialTime();
		}
	}
}
