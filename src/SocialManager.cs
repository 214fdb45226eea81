using UnityEngine;
using System;
using System.Collections;
using System.IO;

public static class SocialManager
{
	 static SocialManager()
	 {
		#if UNITY_ANDROID
		available = true;
		
		Debug.Log("SocialManager always available on this device");
		#elif UNITY_IPHONE 
		available = true;
		
		Debug.Log("SocialManager available on this device");
		#endif
	 }
	 
	 public static bool available {get; private set;}

	 // Share a link URL and caption
	 public static void ShareURL(string caption, string URL, bool forceFacebook = false)
	 {
		if(!available)
			return;
		
		#if UNITY_IPHONE && !UNITY_EDITOR
	   	OFSocialNotification socialMessage = new OFSocialNotification();
	   	socialMessage.setLinkUrl(URL);
	   	socialMessage.setMessage(caption);
	   	OFSocialNotification.sendFacebookWithConfirmation(socialMessage);
	   	#elif UNITY_ANDROID 
		PBInfo.ShareScreenShot(null, caption, URL, forceFacebook);
		#endif
	 } // end ShareURL
	 
	 
	 // Share a picture and message
	 public static void ShareScreenShot(Action<bool> shareComplete)
	 {
#if UNITY_EDITOR
		Debug.Log("Share not available!");
		shareComplete(false);
		return;
#endif
		
		if(!available)
		{
			Debug.Log("Share not available!");
			shareComplete(false);
			return;
		}
		
		File.Delete(Application.persistentDataPath+"/screenshot.png");
		
		Application.CaptureScreenshot("screenshot.png");
		Debug.Log("SCREENSHOT SAVED TO: "+Application.persistentDataPath+"/screenshot.png");
		
		PBInfo.Instance.StartCoroutine(shareScreenShot(shareComplete));
	} // end ShareScreenShot
	
	static int elapsedTime;
	
	static string hashTagFromName(string name)
	{
		name = name.Replace(" ", string.Empty);
		name = name.Replace("\"", string.Empty);
		name = name.Replace("'", string.Empty);
		name = name.Trim();
		return "#"+name.ToUpper();
	} // end hashTagFromName
	
	static IEnumerator shareScreenShot(Action<bool> shareComplete = null)
	{
		elapsedTime = 0;
		
		while (!File.Exists(Application.persistentDataPath+"/screenshot.png"))
		{
			yield return new WaitForSeconds(0.1f);

			elapsedTime++;
			
			if(elapsedTime > 40)
			{
				Debug.Log ("Screenshot took to long to create...");
				if(shareComplete != null)
					shareComplete(false);
				yield break;
			}
		}
		
		Debug.Log ("screenshot exists: "+Application.persistentDataPath+"/screenshot.png");
		
		elapsedTime = 0;
		while(elapsedTime < 5)
		{
			yield return new WaitForSeconds(0.1f);
			elapsedTime++;
		}
		
		string extraText = "Check out my '"+PBProjectProperties.AppTitle+"' score, by "+PBProjectProperties.CompanyURL+", "+(hashTagFromName(PBProjectProperties.AppTitle));
		PBInfo.ShareScreenShot(Application.persistentDataPath+"/screenshot.png", extraText, "Re:"+PBProjectProperties.AppTitle);
		
		shareComplete(true);
	} // end shareScreenShot
	
} // end SocialManager
