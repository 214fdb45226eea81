using UnityEngine;


//	Represents one cell in the level selection grid.
public class LevelSelectCell : MonoBehaviour {
	
	public UILabel levelName;
	public UISprite padlockSprite;
	public UISprite background;
	public UILabel timeLabel;
	
	public int levelNumber;
	
	public UISprite[] stars;

	private bool flashEnabled;
	private float flashTime;

	// Use this for initialization
	void Start () {
		flashTime = .5f;
		if (stars != null && stars.Length > 0) {
			foreach (UISprite star in stars)
				star.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {

		//	Handle flashing "new level" label when necessary
		if (flashEnabled) {
			flashTime -= Time.deltaTime;
			if (flashTime <= 0) {
				flashTime = .5f;
				timeLabel.enabled = !timeLabel.enabled;
			}
		}
	}

	//	Execute the initialization needed from wherever this is contructed.
	public void execute () {
		flashEnabled = false;
		float time = MazeMainPanel.bestTime[levelNumber];
		// Because && binds tighter than ||, this unlocks an unplayed level when it is level 0 or
		// when the level before it has a time.
		if (levelNumber > 0 && MazeMainPanel.bestTime[levelNumber - 1] > 0
			&& time <= 0 || levelNumber == 0 && time <= 0)
		{
    		time = MazeMainPanel.bestTime[levelNumber] = 0;
			Debug.Log ("Unlock level " + levelNumber);
			flashEnabled = true;
		}
		
		if (time > 0) {
			padlockSprite.enabled = false;
			timeLabel.text = "[00FF00]" + time.ToString("N1");
			timeLabel.enabled = true;
			collider.enabled = true;
		} else if (time == 0) {
			padlockSprite.enabled = false;
			timeLabel.text = "[FF0000]*[FFFF00]NEW[FF0000]*[-]";
			collider.enabled = true;
			timeLabel.enabled = true;
		} else {
			padlockSprite.enabled = true;
			collider.enabled = false;
			timeLabel.enabled = false;
		}
	}
	
	public void OnTap () {
		MazeMainPanel.StartLevel(levelNumber);
	}
}
