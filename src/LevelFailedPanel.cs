/*
 * Fills the failed panel's two labels with a fixed time-expired title and message whenever execute
 * runs.
 */
using UnityEngine;


public class LevelFailedPanel : MonoBehaviour {
	
	private const string failedText = "Time Expired!";
	private const string messageText = "You ran out of time";
	
	public UILabel failedLabel;
	public UILabel messageLabel;
	
	public void execute () {
		failedLabel.text = failedText;
		messageLabel.text = messageText;
	}
	

}
