using System;
using UnityEngine;


/// <summary>
/// Shows the scene's alert panel with one button, or two when a right button is given. A tap on a
/// button closes it and reports 0 for the left button and 1 for the right. The player's input is
/// held while it is open.
/// </summary>
public class AlertBoxDialog : MonoBehaviour {

	public GameObject alertPanel;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel leftButtonLabel;
	public UILabel rightButtonLabel;
	public GameObject rightButton;

	private static AlertBoxDialog instance;
	private Action<int> onResult;

	void Awake () {
		instance = this;
	}

	public static void ShowAlertBox (string title, string message, string leftButton, string rightButton = null, Action<int> onResult = null) {
		instance.titleLabel.text = title ?? string.Empty;
		instance.messageLabel.text = message;
		instance.leftButtonLabel.text = leftButton;
		instance.rightButton.SetActive(!string.IsNullOrEmpty(rightButton));
		instance.rightButtonLabel.text = rightButton ?? string.Empty;
		instance.onResult = onResult;
		instance.alertPanel.SetActive(true);
		MazeManager.inputOverride = true;
	}

	public void leftButtonTapped () {
		close(0);
	}

	public void rightButtonTapped () {
		close(1);
	}

	void close (int result) {
		alertPanel.SetActive(false);
		MazeManager.inputOverride = false;
		Action<int> handler = onResult;
		onResult = null;
		if (handler != null)
			handler(result);
	}
}
