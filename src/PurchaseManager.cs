#if UNITY_ANDROID
#define VQM
#endif

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Unibill;
using System.Globalization;

public delegate void PurchaseCompleteHandler(string purchaseID, int quantity, object receipt, bool success);

public class PurchaseManager : MonoBehaviour {
	
	private static GameObject purchaseManagerGlobal;
	
	public static string RestoredPurchaseID;
	
	static bool AutoDisplayPurchaseCompleteAlert = true;
	
	public static PurchaseManager instance {get; private set;}
	
	private bool alreadyInTransaction = false;
	
	public bool purchasesEnabled = false;
	
	private int restoreCount;
	
	private PurchaseCompleteHandler currentHandler;
	
	public bool isRestoring {get; private set;}
	
	public static string userId {get; private set;}
	
	public static bool isUsingUniBill = false;
	
	private int currentQuantity;
	
	public static Action<string> onPurchaseSuccess;
	
	
	public static bool CanMakePurchases(bool showAlert)
	{
		return true;
	} // end CanMakePurchases
	
	public static void CreatePurchaseManager(GameObject go = null) {
		if(instance == null)
		{
			Debug.Log("Creating purchase object!");
			if(go == null)
			{
				purchaseManagerGlobal = new GameObject("_purchaseManagerGlobal");
			}
			else
			{
				purchaseManagerGlobal = go;
			}
			
			instance = purchaseManagerGlobal.GetComponent<PurchaseManager>();
			
			if(instance == null)
			{
				instance = purchaseManagerGlobal.AddComponent<PurchaseManager>();
			}
			
			Initialize();
		}
		
		//Keep alive when scenes are reloaded
		DontDestroyOnLoad(purchaseManagerGlobal);
	} // end CreatePurchaseManager
	
	public void Awake() {
		if(instance == null && base.gameObject.GetComponent<PurchaseManager>() == null)
		{
			Debug.Log("Auto Create Purchase Manager");
			CreatePurchaseManager(base.gameObject);
		}
		
		Debug.Log("Purchase Manager is awake!");
	} // end Awake
	
	public void Start()
	{
		GameGlobal.EnableRemoveAdButton();
	}// end Start
	
	public static void RemoveObserver(){
		
	} // end RemoveObserver
	
	//call purchase manager costructor again after coming from pause
	private static bool didInit=false;
	public static void reInitialize()
	{
		
		instance.purchasesEnabled = false;
#if VQM || UNITY_EDITOR
		if (Application.platform == RuntimePlatform.Android){
			if (!didInit){
				didInit = true;
				Unibiller.onBillerReady += (state) =>
                {
					foreach (PurchasableItem pi in Unibiller.AllPurchasableItems)
					{
					}
                    instance.purchasesEnabled = true;
                };
				isUsingUniBill = true;
				if(Unibiller.Initialised)
				{
					instance.purchasesEnabled = true;
				}
				else
				{
					instance.StartCoroutine(instance.initUnibillerWithDelay(3));
				}
			}
			else if(Unibiller.Initialised)
			{
				instance.purchasesEnabled = true;
			}
		} 
#endif
	}
	
	private IEnumerator initUnibillerWithDelay(float delay)
	{
		if(delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		Unibiller.Initialise();
	} // end initUnibillerWithDelay
			
	private static void Initialize () {
		instance.purchasesEnabled = false;
		instance.alreadyInTransaction = false;
		
		Debug.Log("Initializing Purchase Manager");
		
#if VQM || UNITY_EDITOR
		if (Application.platform == RuntimePlatform.Android) {
			Unibiller.onPurchaseCancelled += instance.UBonPurchaseCancelled;
			Unibiller.onPurchaseFailed += instance.UBonPurchaseFailed;
			Unibiller.onPurchaseCompleteEvent += instance.UBonPurchaseCompleteEvent;
            Unibiller.onPurchaseRefunded += instance.UBonPurchaseRefunded;
			Unibiller.onTransactionsRestored += instance.UBonTransactionsRestored;
			
			reInitialize();
			
			PBInfo.onResumeAfterPause += reInitialize;
		} else {
		    Debug.Log("Purchases not available!");
			return;
		}
#else
		Debug.Log("Purchases not available!");
#endif        
    } // end Initialize

    private void UBonPurchaseCancelled(PurchasableItem pi) {
        string reason = "Purchase Cancelled";
        purchaseError(pi, reason);
	} // end UBonPurchaseCancelled

    private void UBonPurchaseFailed(PurchasableItem pi) {
        string reason = "Purchase Failed";
        if (Unibiller.Errors.Length > 0)
        {
            alreadyOwned = false;
            if (Unibiller.Errors[Unibiller.Errors.Length - 1].ToString().Contains("ALREADY_OWNED"))
            {
                reason = "Item already purchased";
                alreadyOwned = true;
            }
        } 
        else{
            reason="Purchase Cancelled";
        }
        purchaseError(pi, reason);
	} // end UBonPurchaseFailed
    private bool alreadyOwned = false;

    private void purchaseError(PurchasableItem pi, string reason)
    {
        ProcessTransaction("FAILED", currentQuantity, reason, false);
        AlertBoxDialog.ShowAlertBox(reason, alreadyOwned ? "It appears this item has already been purchased, try restoring your purchases." : "Unable to complete purchase at this time. Please try again later.", "OK");
        alreadyOwned = false;
    } // end purchaseError
	
	private void UBonPurchaseCompleteEvent(PurchaseEvent pe) {
        if (isRestoring)
        {
            restoreCount++;
            RestoredPurchaseID = pe.PurchasedItem.Id;
            if (!GameGlobal.RestoreRemoveAdToken(RestoredPurchaseID) && GameGlobal.OnRestoreItem != null)
            {
                GameGlobal.OnRestoreItem.Execute();
            }
        }
        else
        {
            ProcessTransaction(pe.PurchasedItem.Id, currentQuantity, pe, true);
            if(Unibiller.Initialised && AutoDisplayPurchaseCompleteAlert)
            {
                AlertBoxDialog.ShowAlertBox("Purchase Completed", "Thank you for your purchase.", "OK");
            }
        }
	} // end UBonPurchaseCompleteEvent
	
	private void UBonPurchaseRefunded(PurchasableItem pi) {
		
	} // end UBonPurchaseRefunded
	
	private void UBonTransactionsRestored(bool success) {
		isRestoring = false;
		
		if(success && restoreCount > 0)
		{
			AlertBoxDialog.ShowAlertBox("Items Restored", restoreCount+" items have been successfully restored.", "OK", string.Empty);
		}
		else
		{
			AlertBoxDialog.ShowAlertBox("Unable to Restore", "No items where found that could be restored.", "OK", string.Empty);
		}
	} // end UBonTransactionsRestored
	
	public static void RestorePurchases()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (!instance.isRestoring){
				instance.restoreCount = 0;
				instance.isRestoring = true;
				Unibiller.restoreTransactions();
			}
		
		}
	} // end RestorePurchases
    public static void setRestoreFlag(bool val){
        instance.isRestoring = val;
    }
	public static bool validateAdUpgrade()
	{
		if(GameGlobal.hasAds)
		{
			return true;
		}
		return false;
	} // end validateAdUpgrade
	
	private static CultureInfo cultureInfoFromIOSLocale (string iosLocale) {
		CultureInfo ci = null;
		
		if( iosLocale.Contains("@") && iosLocale.Length >= 5 && iosLocale[2] == '_')
		{
		    string localCodeSpecifier = iosLocale.Substring(0, 2) + "-" + iosLocale.Substring(3, 2);
			
			Debug.Log("new locale: "+localCodeSpecifier);
			
		    try 
			{
		        ci = new CultureInfo(localCodeSpecifier);
		    }
			catch(Exception e) 
			{
		        Debug.Log("error => " + e.Message);
		        ci = null;
		    }
		}
	    return ci;
	} // end cultureInfoFromIOSLocale
	
	private static void ProcessTransaction (string productID, int quantity, object rawTransaction, bool success) {
		Debug.Log("\n**********\nprocessTransaction called : " + productID + "\n**********\n");
		
		instance.alreadyInTransaction = false;
		
		if (instance.currentHandler != null) {
			
			if (!success) {
				if(Unibiller.Errors != null && Unibiller.Errors.Length > 0)
					Debug.Log ("purchased failed - " + Unibiller.Errors[Unibiller.Errors.Length-1].ToString());
				else
					Debug.Log ("purchased failed - unknown reason");
			}
			
			instance.currentHandler(productID, quantity, rawTransaction, success);
			instance.currentHandler = null;
		} else {
			Debug.Log("Current Handler is not set!");
		}
        if (onPurchaseSuccess != null)
        {
            onPurchaseSuccess(productID);
        }
	} // end ProcessTransaction
	
	public static void PurchaseItem(string purchaseID, int quantity, PurchaseCompleteHandler handler, bool autoShowSuccessAlert = true)
	{
PBInfo.LogEvent("PurchaseAttempt: "+(purchaseID.ToLower()));
		instance.currentQuantity = quantity;
		if( instance.purchasesEnabled && !instance.alreadyInTransaction)
		{
			instance.alreadyInTransaction = true;
			instance.currentHandler = handler;
			Debug.Log("Attempting to buy "+quantity+" of "+purchaseID);
			
			AutoDisplayPurchaseCompleteAlert = autoShowSuccessAlert;
			
			instance.currentQuantity = quantity;
			instance.isRestoring = false;
			
			
			
#if VQM || UNITY_EDITOR
			if (Application.platform == RuntimePlatform.Android) {
				PurchasableItem pi = Unibiller.GetPurchasableItemById(purchaseID);
				
				if (pi == null) {
					instance.alreadyInTransaction = false;
					handler(purchaseID, quantity, null, false);
					return;
				}
				Unibiller.initiatePurchase(purchaseID);
			} else {
				instance.alreadyInTransaction = false;
				handler(purchaseID, quantity,  null, false);
			}
#else
			instance.alreadyInTransaction = false;
			handler(purchaseID, quantity,  null, false);
#endif			
		} 
		else
		{
			if(instance.alreadyInTransaction)
			{
				Debug.Log("Already waiting on transaction to complete!");
				handler(purchaseID, quantity,  null, false);
			}
			else{
				instance.currentHandler = null;
				Debug.Log("Purchases disabled");
				handler(purchaseID, quantity,  null, false);
			}
        }
	} // end PurchaseItem

	
	void OnDestroy()
	{
		if (Application.platform == RuntimePlatform.Android) {
		}
	}
} // end PurchaseManager
