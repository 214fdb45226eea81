using UnityEngine;


/// <summary>
/// Game-wide state kept between runs (first run, ads), event logging, and the remove-ads purchase.
/// Sits on the scene's first object, and creates the PurchaseManager.
/// </summary>
public class GameGlobal : MonoBehaviour {

	private const string kFIRSTRUN = "kFR";
	private const string kHASADS = "kHA";

	//	True until the game has been opened once.
	public static bool firstRun = true;
	//	True until remove-ads is bought or restored.
	public static bool hasAds = true;
	public static string[] PBLeaderboardIDs = { "TotalScore" };
	public static EventDelegate OnRestoreItem;

	public GameObject removeAdButton;

	private static GameGlobal instance;

	void Awake () {
		instance = this;
		firstRun = PlayerPrefs.GetInt(kFIRSTRUN, 1) == 1;
		hasAds = PlayerPrefs.GetInt(kHASADS, 1) == 1;
		PlayerPrefs.SetInt(kFIRSTRUN, 0);
		PlayerPrefs.Save();
		PurchaseManager.CreatePurchaseManager();
	}

	public static void LogEvent (string eventName, string parameter) {
		Debug.Log("Event: " + eventName + " " + parameter);
	}

	public static void IncrementEvent (string eventName, string parameter) {
		Debug.Log("Event count: " + eventName + " " + parameter);
	}

	public static void EnableRemoveAdButton () {
		if (instance != null && instance.removeAdButton != null)
			instance.removeAdButton.SetActive(hasAds);
	}

	public void removeAdsTapped () {
		PurchaseManager.PurchaseItem(PBProjectProperties.AllPurchaseTokens[0], 1, removeAdsPurchased);
	}

	void removeAdsPurchased (string purchaseID, int quantity, object receipt, bool success) {
		if (success)
			RestoreRemoveAdToken(purchaseID);
	}

	/// <summary>
	/// Turns ads off for good when the id is the remove-ads token; false for any other id.
	/// </summary>
	public static bool RestoreRemoveAdToken (string purchaseID) {
		if (purchaseID != PBProjectProperties.AllPurchaseTokens[0])
			return false;
		hasAds = false;
		PlayerPrefs.SetInt(kHASADS, 0);
		PlayerPrefs.Save();
		EnableRemoveAdButton();
		return true;
	}
}
