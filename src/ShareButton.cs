/*
 * A tap hides the button's sprite and disables the button, waits one frame, then asks
 * SocialManager to capture and share a screenshot, and shareComplete restores the button. The
 * static isSharing flag blocks overlapping shares across all instances.
 */
using UnityEngine;
using System.Collections;

public class ShareButton : MonoBehaviour {
	
	private UIButton shareButton;
	private UISprite shareSprite;
	
	public static bool isSharing = false;
	
	// Use this for initialization
	void Start () {
		// Without sharing support the button hides itself and skips the rest of setup.
		if(!SocialManager.available){
			gameObject.SetActive(false);
			isSharing = false;
			return;
		}
		
		shareButton = GetComponent<UIButton>();
		shareSprite = GetComponentInChildren<UISprite>();
		
		if(shareButton == null)
		{
			Debug.LogWarning("No UIButton attached to "+this.name);
		}
		
		if(shareSprite == null)
		{
			Debug.LogWarning("No UISprite attached to "+this.name);
		}
		
		isSharing = false;
	} // end start
	
	// Update is called once per frame
	void Update () {
		
	} // end Update
		
	public void ShareScreenShot()
	{
		if(!SocialManager.available || isSharing)
			return;

		isSharing = true;
		if(shareSprite != null)
		{
			shareSprite.enabled = false;
		}
		
		shareButton.enabled = false;
		
		StartCoroutine(delayShareScreenShot());
	} // end ShareScreenShot
	
	IEnumerator delayShareScreenShot()
	{
		// Waiting one frame lets the hidden sprite drop out of the rendered image before
		// SocialManager captures the screenshot.
		yield return null;
		SocialManager.ShareScreenShot(shareComplete);
	} // end delayShareScreenShot
	
	IEnumerator timeout(int seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		if(isSharing)
		{
			shareComplete(false);
		}
	} // end timeout
	
	public void shareComplete(bool result)
	{
		if(!isSharing)
			StopCoroutine("timeout");
		
		Debug.Log("Share complete: "+result);
		isSharing = false;
		shareButton.enabled = true;
		
		if(shareSprite != null)
		{
			shareSprite.enabled = true;
		}
		// Only a successful share is logged as an event.
		if(result)
		{
			GameGlobal.LogEvent("ShareComplete", string.Empty);
		}
	} // end shareComplete
} // end ShareButton
