using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StarPanelManager : MonoBehaviour {
	const int VIDEO_AD_REWARD = 1;
	const string kCSINDEX = "kCSI99";
	const string kCSTARS = "kCC43";
	const string kUSKINS = "kUC73";
	const string kBTCOUNT = "kBTC3";
	
	public UIWidget padlock;
	
	public UIPanel starPanel;
	
	public UIPanel getStarPanel;
	
	public UILabel starCountLabel;
	
	public UILabel puppyNameLabel;
	
	public MazePlayer currentMazePlayer;
	public GameObject[] prefabSkins;
	public int currentSkinIndex = 0;
	public string currentSkinLabel;
	
	private MazeManager mazeManager;
	
	public UIButton showVideoAdButton;
	
	public UIButton resetStarsButton;
	
	public UILabel getStarButton;
	
	private int unlockedSkinCount = 0;
	
	private static StarPanelManager instance;
	
	private GameObject skinHolder;
	
	private Animation playerAnimation;
	
	public string AndroidUnityAdID;
	[HideInInspector]
	public string iOSUnityAdID;
	
		
	void Awake () {
#if UNITY_ANDROID || UNITY_IPHONE
		if (UnityEngine.Advertisements.Advertisement.isSupported) {
			UnityEngine.Advertisements.Advertisement.allowPrecache = true;
			bool testMode = false;
			
			if(resetStarsButton != null)
			{
				Destroy(resetStarsButton.gameObject);
				resetStarsButton = null;
			}
			
#if UNITY_ANDROID
			string appId = AndroidUnityAdID;
#else
			string appId = iOSUnityAdID;
#endif
			UnityEngine.Advertisements.Advertisement.Initialize(appId, testMode);
			
		} else {
			Debug.Log("Unity Ads not supported");
		}
#endif
		
		if(instance == null)
		{
			instance = this;
		}
	} // end Awake
	
	private ObscuredInt collectedStars;
	private ObscuredInt unlockedSkins;
	
	// Use this for initialization
	void Start () {
		
		if(starPanel == null)
		{
			starPanel = GetComponent<UIPanel>();
		}
		
		if(puppyNameLabel != null)
		{
			puppyNameLabel.text = string.Empty;
		}
		
		ObscuredInt.SetNewCryptoKey(163);
		
		mazeManager = MazeManager.MazeManagerInstance;
		
		currentSkinIndex = PlayerPrefs.GetInt(kCSINDEX, 0);
		
		unlockedSkins = ObscuredPrefs.GetInt(kUSKINS, 1);//3 == 0b11, 5 = 0b101, 11 == 0b1011, 17 = 0b10001
		
		unlockedSkinCount = 0;
		for(int i = 0; i < prefabSkins.Length; i++)
		{
			if( ((1<<i) & unlockedSkins) != 0)
			{
				unlockedSkinCount++;
			}
		}
		
		padlock.gameObject.SetActive(false);
		
		if(getStarPanel != null)
		{
			getStarPanel.gameObject.SetActive(false);
		}
		
		collectedStars = ObscuredPrefs.GetInt(kCSTARS, 0);
		buttonTapCount = PlayerPrefs.GetInt(kBTCOUNT, 10);
		updateButtonTapCount(0);
		
		UpdateCollectedStars(0);
	} // end Start
	
	// Update is called once per frame
	void Update () {
		
		if(currentMazePlayer == null)
		{
			currentMazePlayer = mazeManager.mazePlayer;
			skinHolder = currentMazePlayer.skinHolder;
		
			playerAnimation = skinHolder.GetComponent<Animation>();
			
			updatePlayerSkin();
		
		}
		
		if(showVideoAdButton != null)
		{
#if UNITY_ANDROID || UNITY_IPHONE
			
			if(!showVideoAdButton.isEnabled && UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.isReady())
			{
				showVideoAdButton.isEnabled = true;
			}
			else if(showVideoAdButton.isEnabled)
			{
				if(!UnityEngine.Advertisements.Advertisement.isInitialized || !UnityEngine.Advertisements.Advertisement.isReady())
				{
					showVideoAdButton.isEnabled = false;
				}
			}
#endif
		}
	} // end Update
	
	public static void UpdateCollectedStars(ObscuredInt starInc)
	{
		if(instance != null)
		{
			instance.updateCollectedStars(starInc);
		}
	} // end UpdateCollectedStars
	
	private void updateCollectedStars(ObscuredInt starInc, bool showFloat = true)
	{
		collectedStars += starInc;
		
		if(starCountLabel != null)
		{
			starCountLabel.text = "x"+collectedStars.ToString();
			
			if(CheckForUnlockedSkin(false))
			{
				starCountLabel.text += "\nUnlock\nAvailable";
			}
		}
		
		if(starInc > 0) //don't do this when resetting...
		{
			ObscuredPrefs.SetInt(kCSTARS, collectedStars);
			
			if(showFloat)
			{
				GameObject newLabel = NGUITools.AddChild(starCountLabel.gameObject, mazeManager.animatingLabelPrefab);
				UILabel animatingLabel = newLabel.GetComponent<UILabel>();
				if(animatingLabel != null)
				{
					animatingLabel.text = "+"+starInc.ToString()+(starInc > 1 ? "\nStars":"\nStar"); 
				}
				
				newLabel.transform.localPosition = Vector3.zero;
			}
		}
	} // end updateCollectedStars
		
	public void resetSkinsAndStars()
	{
	} // end resetSkinsAndStars
	
	public static void ShowOptionsToUnlockCurrentSkin()
	{
		if(instance != null)
		{
			instance.unlockCurrentSkinTapped();
		}
	} // end ShowOptionsToUnlockCurrentSkin
	
	public void unlockCurrentSkinTapped()
	{
		int totalStarsNeeded = (unlockedSkinCount*25);
		if(collectedStars >= totalStarsNeeded)
		{
			unlockCurrentSkin(true);
		}
		else
		{
			string message = "You need at least "+totalStarsNeeded+" stars to unlock a new puppy. You can play the game with your current pup and earn more stars, or tap 'Get Stars' to find out how to get stars quickly";
			
			string leftButton = "Get Stars";
			string rightButton = "Maybe Later";
			
			AlertBoxDialog.ShowAlertBox("Unlock New Puppy?", message, leftButton, rightButton, unlockAlertResult);
			
		}
	} // end unlockCurrentSkinTapped
	
	void unlockAlertResult(int result)
	{
		Debug.Log("Result = "+result);
		if(result == 0)
		{
			if(getStarPanel != null)
			{
				getStarPanel.gameObject.SetActive(true);
			}
		}
	} // end unlockAlertResult
	
	public void getStarsTapped()
	{
		if(getStarPanel != null)
		{
			getStarPanel.gameObject.SetActive(true);
		}
	} // end getStarsTapped
	
	public void getStarPanelCancelTapped()
	{
		getStarPanel.gameObject.SetActive(false);
	} // end getStarPanelCancelTapped
	
	public void getStarPanelWatchAdTapped()
	{
		
#if UNITY_ANDROID || UNITY_IPHONE
		UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
		options.pause = true;
		options.resultCallback = result => {
			Debug.Log("Ad finished: "+result.ToString());
			if(result != UnityEngine.Advertisements.ShowResult.Finished)
			{
				return;
			}
			
			UpdateCollectedStars(VIDEO_AD_REWARD);
			
			if(CheckForUnlockedSkin())
			{
				getStarPanel.gameObject.SetActive(false);
			}
		};
		UnityEngine.Advertisements.Advertisement.Show(null, options);
#endif
	} // end getStarPanelWatchAdTapped
	
	public static bool CheckForUnlockedSkin(bool autoUnlock = true)
	{
		if(instance != null)
		{
			return instance.checkForUnlockedSkin(autoUnlock);
		}
		return false;
	} // end CheckForUnlockedSkin
	
	public static bool CurrentSkinLocked()
	{
		return instance.currentSkinLocked();
	} // end CurrentSkinLocked
	
	private bool currentSkinLocked()
	{
		return ((1<<currentSkinIndex) & unlockedSkins) == 0;
	} // end currentSkinLocked
	
	bool checkForUnlockedSkin(bool autoUnlock)
	{
		if(collectedStars >= unlockedSkinCount*25)
		{
			if(  ((1<<currentSkinIndex) & unlockedSkins) == 0 && autoUnlock)
			{
				unlockCurrentSkin(true);
			}
			return true;
		}
		return false;
	} // end checkForUnlockedSkin
	
	public void getStarPanelBuyStarsTapped()
	{
		PurchaseManager.PurchaseItem(PBProjectProperties.AllPurchaseTokens[1], 1, purchaseComplete, false);
	} // end getStarPanelBuyStarsTapped
	
	void purchaseComplete(string purchaseID, int quantity, object receipt, bool success)
	{
		if(success && purchaseID == PBProjectProperties.AllPurchaseTokens[1])
		{
			UpdateCollectedStars(25);
			
			getStarPanel.gameObject.SetActive(false);
			if(currentSkinLocked())
			{
				AlertBoxDialog.ShowAlertBox("Stars Purchased", "Thank you for your purchase, your puppy has been unlocked and 25 stars have been added to your total.", "OK");
				unlockCurrentSkin(false);
			}
			else
			{
				AlertBoxDialog.ShowAlertBox("Stars Purchased", "Thank you for your purchase, 25 stars have been added to your total, and you can now unlock a puppy.", "OK");
			}
			
		}
	} // end purchaseComplete
	
	void unlockCurrentSkin(bool showAlert = true)
	{
		unlockedSkins |= (1<<(currentSkinIndex&31));
		
		padlock.gameObject.SetActive(false);
		
		ObscuredPrefs.SetInt(kUSKINS, unlockedSkins);
		
		PlayerPrefs.SetInt(kCSINDEX, currentSkinIndex);
		
		unlockedSkinCount++;
		
		if(showAlert)
		{
			AlertBoxDialog.ShowAlertBox("Puppy Unlocked", "Congratulations a new puppy has been unlocked and can now be used in the game!", "OK");
		}
		
		UpdateCollectedStars(0);
	} // end unlockCurrentSkin
	
	public void onNextSkinTapped()
	{
		currentSkinIndex++;
		updatePlayerSkin();
		
		updateButtonTapCount(1);
	} // end onNextSkinTapped
	
	public void onPreviousSkinTapped()
	{
		currentSkinIndex--;
		updatePlayerSkin();
		
		updateButtonTapCount(1);
	} // end onPreviousSkinTapped
	
	int buttonTapCount;
	public UILabel[] buttonHintLabels;
	
	void updateButtonTapCount(int delta)
	{
		buttonTapCount-=delta;
		if(buttonTapCount <= 0 && buttonHintLabels != null)
		{
			foreach(UILabel l in buttonHintLabels)
			{
				l.gameObject.SetActive(false);
			}
		}
		if(delta != 0)
		{
			PlayerPrefs.SetInt(kBTCOUNT, buttonTapCount);
			PlayerPrefs.Save();
		}
	} // end updateButtonTapCount
		
	void updatePlayerSkin()
	{
		if(currentSkinIndex < 0)
		{
			currentSkinIndex += prefabSkins.Length;
		}
		if(currentSkinIndex >= prefabSkins.Length)
		{
			currentSkinIndex %= prefabSkins.Length;
		}
		
		if( ((1<<currentSkinIndex) & unlockedSkins) == 0)
		{
			padlock.gameObject.SetActive(true);
		}
		else
		{
			padlock.gameObject.SetActive(false);
		}
		
		if(currentMazePlayer != null)
		{
			playerAnimation.gameObject.SetActive(false);
			
			PBInfo.DestoryAllChildren(skinHolder.transform);
			GameObject newSkin = NGUITools.AddChild(skinHolder, prefabSkins[currentSkinIndex]);
			
			List<Transform> children = new List<Transform>();
			foreach(Transform child in newSkin.transform)
			{
				children.Add(child);
			}
			foreach(Transform child in children)
			{
				child.parent = skinHolder.transform;
			}
			
			PBAttribute pbA = newSkin.GetComponent<PBAttribute>();
			PBAttribute myA = skinHolder.GetComponent<PBAttribute>();
			if(pbA != null)
			{
				if(myA == null)
				{
					myA = skinHolder.AddComponent<PBAttribute>();
				}
				myA.label = pbA.label;
				currentSkinLabel = pbA.label;
				puppyNameLabel.text = currentSkinLabel;
			}
			Destroy(newSkin);
			
			playerAnimation.gameObject.SetActive(true);
		}
	} // end updatePlayerSkin
	
}
