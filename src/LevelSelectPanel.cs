using UnityEngine;


//	Panel to manage the level-select grid. Initializes the grid and scroll view.
//	Also manages auto-scroll to the next uncompleted level, and calls down to child cells to update
//	themselves as levels are completed.
public class LevelSelectPanel : MonoBehaviour {
	
	public UIGrid levelSelectGrid;
	public GameObject levelInfoPrefab;
	public UIPanel levelSelectPanel;
	public UIScrollView levelSelectScrollView;

	private UIPanel levelSelectScrollViewPanel;

	

	


	// Use this for initialization
	void Start () {

		levelSelectGrid.maxPerLine = 5;
		levelSelectScrollViewPanel = levelSelectScrollView.GetComponent<UIPanel>();

		//	Initialize grid.
		for (int i = 0; i < 20; i++) {
			for (int j = 0; j < 5; j++) {
				string levelTag = i.ToString("00") + "_" + j.ToString("00");
				GameObject cell = NGUITools.AddChild(levelSelectGrid.gameObject, levelInfoPrefab);
				cell.name = (levelTag);

				LevelSelectCell lsc = cell.GetComponent<LevelSelectCell>();
				lsc.levelNumber = i*5 + j;
				lsc.levelName.text = "Level\n" + (lsc.levelNumber + 1);
				
				lsc.GetComponent<UIDragScrollView>().scrollView = levelSelectScrollView;
				lsc.execute();
			}
		}
		levelSelectGrid.Reposition();

		levelSelectScrollView.ResetPosition();
		PBInfo.onOrientationChanged += orientationChanged;
		orientationChanged();
	}

	void OnDestroy () {
		PBInfo.onOrientationChanged -= orientationChanged;
	}

	public UICenterOnChild centerOnChild;

	/// <summary>
	/// Scales the grid so that five cells fill the view width, then centres the view on the
	/// furthest level played when the player is deep in the list.
	/// </summary>
	void orientationChanged () {
		//	Two layouts for portrait/landscape.
		//	See how big scroll view is and adjust contents attributes based
		//	on the size.
		float viewWidth = levelSelectGrid.cellWidth * levelSelectGrid.maxPerLine;
		if (levelSelectScrollViewPanel == null)
			levelSelectScrollViewPanel = levelSelectScrollView.GetComponent<UIPanel>();
		levelSelectScrollViewPanel.Refresh();
		Vector2 viewSize = levelSelectScrollViewPanel.GetViewSize();
		float scale = viewSize.x / viewWidth;
		// When the view is more than five grid-widths wide, the grid keeps its current scale and
		// position.
		if (scale > 5) // max 5 per line, bail to force 5 per row
			return;

		levelSelectGrid.transform.localScale = new Vector3(scale, scale, 1);
		// Shifts the grid left by half its scaled width less half a cell, so the five columns sit
		// centred.
		levelSelectGrid.transform.localPosition = new Vector3(-levelSelectGrid.cellWidth * (levelSelectGrid.maxPerLine/2f - 0.5f)* scale,
		                                                      levelSelectGrid.transform.localPosition.y, 0);

		//	Determinbe last level held
		int lastLevelPlayed = 0;
		// The first zero entry, meaning unlocked but unplayed, ends the scan.
		for (int i = 0; i < MazeMainPanel.bestTime.Length; i++) {
			if (MazeMainPanel.bestTime[i] == 0) {
				break;
			}
			lastLevelPlayed = i;
		}

		//	If far enough down, scroll back to show first row so player knows there are more levels
		if (lastLevelPlayed > 25) {
			if (lastLevelPlayed - MazeMainPanel.currentLevel < 5 || MazeMainPanel.currentLevel == 0) {	//	Don't do this if there are more than 5 levels left, since the next level will already 
				//	be visible
				centerOnChild.enabled = true;
				// The handler removes itself once it runs, so repeated orientation changes never
				// pile up subscriptions.
				centerOnChild.onFinished += centerFinished;
				centerOnChild.CenterOn(levelSelectGrid.transform.GetChild(lastLevelPlayed));
				return;
			}
		}
		centerOnChild.enabled = false;
	}

	void centerFinished () {
		centerOnChild.onFinished -= centerFinished;
		centerOnChild.enabled = false;
	}
	
	public void execute () {

		//	Make sure execute is enabled on cells, as they may be new from a download
		foreach (Transform t in levelSelectGrid.transform) {
			LevelSelectCell lsc = t.GetComponent<LevelSelectCell>();
			if (lsc != null) {
				lsc.execute();
			}
		}
		if (levelSelectGrid.transform.childCount > 0)
			orientationChanged();
	}
	
	private Vector2 lastSize;
	/// <summary>
	/// Watches the view size every frame, because a change in size is what triggers the relayout.
	/// </summary>
	void Update () {
		if (levelSelectScrollViewPanel != null) {
			Vector2 curSize = levelSelectScrollViewPanel.GetViewSize();
			if (curSize != lastSize) {
				lastSize = curSize;
				orientationChanged();
			}
		}
	}
	
	
}
