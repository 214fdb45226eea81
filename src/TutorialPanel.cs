using UnityEngine;


/// <summary>
/// Walks the player through the tutorial maze: a hint to move, a hint to find the hole, then the
/// button back to the title page once the critter reaches it.
/// </summary>
public class TutorialPanel : MonoBehaviour {

	private string[] hints = {
		"Swipe, or tap beside the puppy, to run that way.",
		"A run stops where the way divides. Find the hole!",
		"Well done! Tap Done to go back."
	};

	public UILabel hintLabel;
	public GameObject doneButton;

	private int step;

	public void tutorialStart () {
		showStep(0);
	}

	public void tutorialUpdate () {
		MazeManager mazeManager = MazeManager.MazeManagerInstance;
		if (step == 0 && mazeManager.movingDirection != MazeManager.Directions.Stopped)
			showStep(1);
		if (step < 2 && mazeManager.atHole)
			showStep(2);
	}

	void showStep (int newStep) {
		step = newStep;
		hintLabel.text = hints[step];
		doneButton.SetActive(step == 2);
	}
}
