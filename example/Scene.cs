// The game's scene, built with the game's own classes as the Unity editor would have saved it: the
// objects, their fields, and each button bound to the handler that the scripts offer.
using System;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Given to the UI root and, through Obj, to everything built under it.
	/// </summary>
	const int UILayer = 5;

	/// <summary>
	/// Set only by Build and null until it runs, these give outside code the UI root, the alert
	/// dialog and the Get Stars panel.
	/// </summary>
	public static GameObject uiRoot;
	public static AlertBoxDialog alertBox;
	public static GameObject getStarsPanel;

	/// <summary>
	/// Copies the parent's layer at creation, so a child takes whatever layer its parent has at
	/// that moment; a null parent leaves the object at the top of the scene. Passing false leaves
	/// the object built but switched off, as the prefabs and hidden panels are.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A button is a Collider, a UIButton whose onClick holds the handler, and a child named Label
	/// for the caption. The alert box later takes the first UILabel under a button as its caption,
	/// and that label is this child. Returns the object, not the UIButton.
	/// </summary>
	static GameObject Button(string name, GameObject parent, string text, EventDelegate onClick)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Collider>();
		go.AddComponent<UIButton>().onClick.Add(onClick);
		Label("Label", go, text);
		return go;
	}

	/// <summary>
	/// Panels start switched off unless asked otherwise. Build switches on only the title panel and
	/// the star count panel, plus the alert panel until Build ends.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, bool active = false)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UIPanel>();
		return go;
	}

	/// <summary>
	/// The handler is named by a string, so renaming a method in a script means changing every
	/// matching string in this file.
	/// </summary>
	static EventDelegate Call(MonoBehaviour target, string method)
	{
		return new EventDelegate(target, method);
	}

	/// <summary>
	/// Stores the puppy's name on the PBAttribute label as well as in the object's name.
	/// </summary>
	static GameObject Skin(GameObject prefabs, string puppyName)
	{
		GameObject skin = Obj("Skin " + puppyName, prefabs);
		skin.AddComponent<PBAttribute>().label = puppyName;
		Obj("Body", skin).AddComponent<SkinnedMeshRenderer>();
		Obj("Ears", skin).AddComponent<Renderer>();
		return skin;
	}

	static AnimationClip Clip(float length)
	{
		return new AnimationClip { length = length };
	}

	/// <summary>
	/// Every object must exist before a field or handler can point at it, and that fixes the order
	/// of the steps below. A second call would build a second scene and overwrite the static
	/// fields.
	/// </summary>
	public static void Build()
	{
		GameObject global = Obj("GameGlobal", null);
		GameGlobal gameGlobal = global.AddComponent<GameGlobal>();
		Obj("PBInfo", null).AddComponent<PBInfo>();

		//	Prefabs sit under an inactive object, out of the running scene.
		GameObject prefabs = Obj("Prefabs", null, false);
		GameObject wall = Obj("Wall", prefabs);
		wall.AddComponent<Renderer>();
		GameObject starLabel = Label("StarLabel", prefabs).gameObject;
		// The puppy selector steps through the skins in this order: from Biscuit, one Next shows
		// Pepper.
		GameObject[] skins = { Skin(prefabs, "Biscuit"), Skin(prefabs, "Pepper"), Skin(prefabs, "Maple") };

		GameObject cameraObject = Obj("Main Camera", null);
		// Tagged MainCamera so that Camera.main returns it. The tests move the camera and turn
		// world positions into touches through Camera.main.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 20, 0);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<DemoCamera>();

		//	The maze, the critter and the hole.
		MazeManager mazeManager = Add<MazeManager>("MazeManager", null);
		GameObject player = Obj("Player", mazeManager.gameObject);
		player.AddComponent<AnimTriggers>();
		player.AddComponent<Animator>();
		player.AddComponent<Collider>().size = new Vector3(0.6f, 1, 0.6f);
		GameObject critter = Obj("Critter", player);
		critter.AddComponent<AudioSource>();
		GameObject skinHolder = Obj("SkinHolder", critter);
		// MazePlayer gets this object as skinHolder, and the tests reach this Animation from the
		// critter with GetComponentInChildren.
		Animation animation = skinHolder.AddComponent<Animation>();
		// These names must match the controller's idleName, otherIdle and moveName below. idle2
		// lasts 2 seconds: in the critter test it is playing 2.1 seconds after a stop and still at
		// 3.8, and idle is back by 4.2.
		animation.AddClip(Clip(1), "idle");
		animation.AddClip(Clip(2), "idle2");
		animation.AddClip(Clip(0.5f), "move");
		animation.AddClip(Clip(2), "A_play");
		skinHolder.AddComponent<RotateModel>().rotation = new Vector3(0, 360, 0);
		Obj("Body", skinHolder).AddComponent<SkinnedMeshRenderer>();
		GameObject shadow = Obj("Shadow", critter);
		CritterController controller = critter.AddComponent<CritterController>();
		controller.mazeManager = mazeManager;
		controller.idleName = "idle";
		controller.otherIdle = "idle2";
		controller.moveName = "move";
		controller.shadowObject = shadow.transform;
		// While idle2 plays, the shadow takes shadowOtherIdleSize, 1.3 in x and z, and goes back
		// to one afterwards; the critter test checks both sizes.
		controller.shadowNormalSize = Vector3.one;
		controller.shadowOtherIdleSize = new Vector3(1.3f, 1, 1.3f);
		controller.playerFootsteps = new AudioClip[] { new AudioClip { name = "step1" }, new AudioClip { name = "step2" } };
		controller.playerFootstepVolume = 0.5f;
		controller.playerFootstepInterval = 0.3f;
		MazePlayer mazePlayer = player.AddComponent<MazePlayer>();
		mazePlayer.skinHolder = skinHolder;
		GameObject hole = Obj("Hole", mazeManager.gameObject);
		// This is a trigger with the same 0.6 by 1 by 0.6 footprint as the player's collider, so
		// the player overlaps the hole rather than being stopped by it.
		Collider jumpTrigger = Add<Collider>("JumpTrigger", hole);
		jumpTrigger.isTrigger = true;
		jumpTrigger.size = new Vector3(0.6f, 1, 0.6f);
		GameObject exitArrow = Obj("ExitArrow", hole);
		exitArrow.AddComponent<SlowRotate>().rotateSpeed = new Vector3(0, 90, 0);
		mazeManager.mazePlayer = mazePlayer;
		mazeManager.animatingLabelPrefab = starLabel;
		mazeManager.wallPrefab = wall;
		// The title-page test knows a new maze has replaced the old one when child 0 of this
		// holder changes.
		mazeManager.wallHolder = Obj("Walls", mazeManager.gameObject).transform;
		mazeManager.hole = hole.transform;

		//	The user interface.
		uiRoot = Obj("UI Root", null);
		// Set before any child is made, because Obj copies a parent's layer only at creation; a
		// later change would not reach children already made.
		uiRoot.layer = UILayer;
		Add<Camera>("UICamera", uiRoot).gameObject.AddComponent<UICamera>();
		MazeMainPanel main = uiRoot.AddComponent<MazeMainPanel>();
		main.mazeManager = mazeManager;
		main.exitArrow = exitArrow;
		main.fallSpeed = 4;
		GameObject overlay = Obj("CircleOverlay", uiRoot);
		overlay.AddComponent<Renderer>();
		main.circleOverlay = overlay;

		GameObject title = Panel("TitlePanel", uiRoot, true);
		main.titleScreenPanel = title.GetComponent<UIPanel>();
		main.gameTitleLabel = Label("Title", title);
		GameObject levelSelect = Panel("LevelSelectPanel", uiRoot);
		// The lambda reads levelSelect, so that panel has to be made first. Play only swaps the
		// title panel for it, with no script involved.
		Button("Play", title, "Play", new EventDelegate(() =>
		{
			title.SetActive(false);
			levelSelect.SetActive(true);
		}));
		Button("Free Play", title, "Free Play", Call(main, "FreePlayButtonTapped"));
		Button("Tutorial", title, "Tutorial", Call(main, "ShowTutorialTapped"));
		Button("Leaderboard", title, "Leaderboard", Call(main, "gameCenterTapped"));
		Button("Restore", title, "Restore Purchases", new EventDelegate(PurchaseManager.RestorePurchases));
		// After a completed purchase the tests expect no object named Remove Ads in the scene.
		gameGlobal.removeAdButton = Button("Remove Ads", title, "Remove Ads", Call(gameGlobal, "removeAdsTapped"));
		// Built by hand because it answers through a UIToggle, not a UIButton; onChange passes
		// each change to MazeManager's tapToMoveChanged.
		GameObject toggle = Obj("TapToMove", title);
		toggle.AddComponent<Collider>();
		Label("Label", toggle, "Tap to move");
		main.tapToMoveToggle = toggle.AddComponent<UIToggle>();
		main.tapToMoveToggle.onChange.Add(Call(mazeManager, "tapToMoveChanged"));

		//	The puppies, on the title page.
		GameObject puppies = Panel("PuppyPanel", title);
		main.starPanel = puppies.GetComponent<UIPanel>();
		StarPanelManager stars = puppies.AddComponent<StarPanelManager>();
		stars.prefabSkins = skins;
		stars.AndroidUnityAdID = "0000000";
		stars.puppyNameLabel = Label("PuppyName", puppies);
		stars.padlock = Add<UISprite>("Padlock", puppies);
		stars.buttonHintLabels = new UILabel[] { Label("PuppyHint", puppies, "Tap the arrows to pick a puppy") };
		Button("Next", puppies, ">", Call(stars, "onNextSkinTapped"));
		Button("Previous", puppies, "<", Call(stars, "onPreviousSkinTapped"));
		// The button is a child of the padlock, so switching the padlock's object off also takes
		// the button away.
		Button("Unlock", stars.padlock.gameObject, "Unlock", Call(stars, "unlockCurrentSkinTapped"));
		Button("Get Stars", puppies, "Get Stars", Call(stars, "getStarsTapped"));
		//	The Get Stars panel sits on the UI root, so that it shows over whichever screen is open.
		GameObject getStars = getStarsPanel = Panel("GetStarsPanel", uiRoot);
		stars.getStarPanel = getStars.GetComponent<UIPanel>();
		Label("GetStarsText", getStars, "Watch an ad for a star, or buy 25 stars");
		stars.showVideoAdButton = Button("Watch Ad", getStars, "Watch Ad", Call(stars, "getStarPanelWatchAdTapped")).GetComponent<UIButton>();
		Button("Buy", getStars, "Buy 25 Stars", Call(stars, "getStarPanelBuyStarsTapped"));
		Button("Cancel", getStars, "Cancel", Call(stars, "getStarPanelCancelTapped"));
		GameObject starCount = Panel("StarCountPanel", uiRoot, true);
		main.starCountPanel = starCount.GetComponent<UIPanel>();
		stars.starCountLabel = Label("StarCount", starCount);

		LevelSelectPanel levelSelectPanel = levelSelect.AddComponent<LevelSelectPanel>();
		main.levelSelectPanel = levelSelectPanel;
		levelSelectPanel.levelSelectPanel = levelSelect.GetComponent<UIPanel>();
		levelSelectPanel.levelSelectScrollView = Add<UIScrollView>("ScrollView", levelSelect);
		levelSelectPanel.levelSelectScrollView.gameObject.AddComponent<UIPanel>();
		levelSelectPanel.levelSelectGrid = Add<UIGrid>("Grid", levelSelectPanel.levelSelectScrollView.gameObject);
		levelSelectPanel.levelSelectGrid.cellWidth = levelSelectPanel.levelSelectGrid.cellHeight = 160;
		// The tests expect the last level played to be centred at the height of the scroll view's
		// parent when level select opens.
		levelSelectPanel.centerOnChild = levelSelectPanel.levelSelectGrid.gameObject.AddComponent<UICenterOnChild>();
		Button("Back", levelSelect, "Back", Call(main, "showTitlePage"));
		// This cell is a prefab under Prefabs, handed to LevelSelectPanel as levelInfoPrefab. The
		// tests tap the cells made from it by names such as 00_00.
		GameObject cell = Obj("LevelCell", prefabs);
		cell.AddComponent<Collider>();
		cell.AddComponent<UIDragScrollView>();
		LevelSelectCell levelCell = cell.AddComponent<LevelSelectCell>();
		cell.AddComponent<UIButton>().onClick.Add(Call(levelCell, "OnTap"));
		levelCell.background = Add<UISprite>("Background", cell);
		levelCell.levelName = Label("Level", cell);
		levelCell.padlockSprite = Add<UISprite>("Padlock", cell);
		levelCell.timeLabel = Label("Time", cell);
		levelCell.stars = new UISprite[] { Add<UISprite>("Star", cell) };
		levelSelectPanel.levelInfoPrefab = cell;

		GameObject playing = Panel("GamePlayPanel", uiRoot);
		main.gamePlayPanel = playing.GetComponent<UIPanel>();
		main.timeLeftTicker = Label("Time", playing).gameObject.AddComponent<TimeLeftTicker>();
		main.previousTimeLabel = Label("PreviousTime", playing);
		// Pause and Resume both call PauseTapped, so that one handler has to tell pausing from
		// resuming.
		Button("Pause", playing, "Pause", Call(main, "PauseTapped"));

		GameObject paused = Panel("PausedPanel", uiRoot);
		main.levelPausedPanel = paused.GetComponent<UIPanel>();
		Label("Paused", paused, "Paused");
		Button("Resume", paused, "Resume", Call(main, "PauseTapped"));
		Button("Quit", paused, "Quit", Call(main, "showTitlePage"));

		GameObject complete = Panel("LevelCompletePanel", uiRoot);
		LevelCompletePanel completePanel = complete.AddComponent<LevelCompletePanel>();
		main.levelCompletePanel = completePanel;
		completePanel.titleLabel = Label("Title", complete);
		completePanel.scoreLabel = Label("Score", complete);
		completePanel.totalScoreLabel = Label("TotalScore", complete);
		completePanel.newPupLabel = Label("NewPup", complete, "New puppy unlocked!");
		completePanel.critterHolder = Obj("CritterHolder", complete);
		// Continue here and OK on the failed panel both call LevelCompleteTapped; after a failure
		// the tests expect it to open level select.
		Button("Continue", complete, "Continue", Call(main, "LevelCompleteTapped"));
		ShareButton share = Add<ShareButton>("Share", complete);
		share.gameObject.AddComponent<Collider>();
		share.gameObject.AddComponent<UIButton>().onClick.Add(Call(share, "ShareScreenShot"));
		Label("Label", share.gameObject, "Share");
		Add<UISprite>("ShareIcon", share.gameObject);

		GameObject failed = Panel("LevelFailedPanel", uiRoot);
		LevelFailedPanel failedPanel = failed.AddComponent<LevelFailedPanel>();
		main.levelFailedPanel = failedPanel;
		failedPanel.failedLabel = Label("Failed", failed);
		failedPanel.messageLabel = Label("Message", failed);
		Button("OK", failed, "OK", Call(main, "LevelCompleteTapped"));

		GameObject freePlay = Panel("FreePlayPanel", uiRoot);
		FreePlayPanel freePlayPanel = freePlay.AddComponent<FreePlayPanel>();
		main.freePlayPanel = freePlayPanel;
		freePlayPanel.mazeSizeLabel = Label("MazeSize", freePlay);
		freePlayPanel.mazeSizeSlider = Add<UISlider>("SizeSlider", freePlay);
		freePlayPanel.mazeSizeSlider.onChange.Add(Call(freePlayPanel, "SliderChanged"));
		Button("Start", freePlay, "Start", Call(main, "startFreePlayLevel"));
		Button("Back", freePlay, "Back", Call(main, "showTitlePage"));

		GameObject tutorial = Panel("TutorialPanel", uiRoot);
		TutorialPanel tutorialPanel = tutorial.AddComponent<TutorialPanel>();
		main.tutorialPanel = tutorialPanel;
		tutorialPanel.hintLabel = Label("Hint", tutorial);
		tutorialPanel.doneButton = Button("Done", tutorial, "Done", Call(main, "showTitlePage"));

		alertBox = Add<AlertBoxDialog>("AlertBox", uiRoot);
		// Made active so that GetComponentInChildren, which passes over inactive objects, can find
		// each button's caption below. Build switches it off only at its end.
		alertBox.alertPanel = Panel("AlertPanel", alertBox.gameObject, true);
		alertBox.titleLabel = Label("AlertTitle", alertBox.alertPanel);
		alertBox.messageLabel = Label("AlertMessage", alertBox.alertPanel);
		alertBox.leftButtonLabel = Button("AlertLeft", alertBox.alertPanel, "", Call(alertBox, "leftButtonTapped")).GetComponentInChildren<UILabel>();
		alertBox.rightButton = Button("AlertRight", alertBox.alertPanel, "", Call(alertBox, "rightButtonTapped"));
		alertBox.rightButtonLabel = alertBox.rightButton.GetComponentInChildren<UILabel>();
		alertBox.alertPanel.SetActive(false);
	}
}
