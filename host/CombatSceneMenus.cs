// "combatScene": the main menu, the pause, option, result and revive menus and the task UI; the popup managers (first scene).
using UnityEngine;

public static partial class CombatScene
{
	static void BuildMenus(Transform root)
	{
		Transform menu = Node(root, "MainMenu");
		// The manager shares the MainMenu object that menu already points to.
		MainMenuManager main = Add<MainMenuManager>(root, "MainMenu");
		main._btnPlay = Add<UIButton>(menu, "PlayBtn");
		main._btnStore = Add<UIButton>(menu, "StoreBtn");
		main._btnOptions = Add<UIButton>(menu, "OptionBtn");
		main._btnMissions = Add<UIButton>(menu, "MissionsBtn");
		// The button sits on a child, so LBBtn stays a plain parent.
		main._btnLB = Button(menu, "LBBtn/Button", main, "OnLeaderBoard");
		main._btnEGame = Add<UIButton>(menu, "CTeGame/Button");
		main._btnICloud = Button(menu, "ICloud", main, "ShowICloudScreen");
		main._btnMoreGame = Add<UIButton>(menu, "MoreGame");
		// These are four null slots. Fill would name its blanks PsBtnList0 to PsBtnList3.
		main._psBtnList = new PackedSprite[4];
		// The labels follow the order of the four buttons above, each one under its own button.
		main._stBtnTextList = new[] { Label(menu, "PlayBtn/Text", "Play"), Label(menu, "StoreBtn/Text", "Store"),
			Label(menu, "OptionBtn/Text", "Options"), Label(menu, "MissionsBtn/Text", "Missions") };
		main._dirtAnim = Add<Animation>(menu, "Dirt");
		// This is a single empty clip, named "idle".
		main._dirtAnim.animations = new[] { new AnimationClip() };
		main._dirtAnim.animations[0].name = "idle";
		main._particleEffect = Add<ParticleEmitter>(menu, "Sparks");
		// MaxValue puts the lifetime out of reach of any real run time.
		Add<AutoDestoryObject>(menu, "Sparks").lifeTime = float.MaxValue;
		main._fAnimStepLogo = 1.5f;
		main._fAnimStep = 0.5f;
		main._splashLegalInfo = Node(menu, "LegalInfo").gameObject;

		// The pause, option and result panels are siblings of InGameMenu under root, not its
		// children.
		InGameMenuController inGame = Add<InGameMenuController>(root, "InGameMenu");
		inGame._pauseMenuPanel = Asleep(Add<UIPanel>(root, "PauseMenu"));
		Button(root, "PauseMenu/Resume", inGame, "ClosePauseMenu");
		Button(root, "PauseMenu/Options", inGame, "OpenOptionMenu");
		// Game.Instance is read once, when combatScene is built, and the button keeps that target.
		Button(root, "PauseMenu/Store", Game.Instance, "GoToStore");
		inGame._optionMenuPanel = Asleep(Add<UIPanel>(root, "OptionMenu"));
		Button(root, "OptionMenu/Back", inGame, "CloseOptionMenu");
		Button(root, "OptionMenu/Sound", inGame, "ToggleSound");
		// Each toggle's text sits under its own button, so each label moves with the button.
		inGame._soundText = Add<SpriteText>(root, "OptionMenu/Sound/Text");
		Button(root, "OptionMenu/Control", inGame, "ToggleControl");
		inGame._controlText = Add<SpriteText>(root, "OptionMenu/Control/Text");
		Button(root, "OptionMenu/Notifications", inGame, "ToggleNotifications");
		inGame._notificationsText = Add<SpriteText>(root, "OptionMenu/Notifications/Text");

		inGame._resultMenuPanel = Asleep(Add<UIPanel>(root, "ResultMenu"));
		// The controller shares the asleep ResultMenu object and is stored on inGame as well.
		ResultMenuController result = inGame._resultMenu = Add<ResultMenuController>(root, "ResultMenu");
		result._btnPlayAgain = Add<UIButton>(root, "ResultMenu/PlayAgain");
		result._btnStore = Add<UIButton>(root, "ResultMenu/Store");
		result._btnMainMenu = Add<UIButton>(root, "ResultMenu/MainMenu");
		result._btnMission = Add<UIButton>(root, "ResultMenu/Missions");
		result._btnGameCenter = Button(root, "ResultMenu/Leaderboard", result, "OnInputLeaderBord");
		result._leaderboradPanel = Add<LeaderboardPanelController>(root, "ResultMenu/Panel/LeaderboardController");
		// These two null slots get blank SfxPlayers from Fill, each with an AudioSource.
		result._playAgainButtonSfx = new SfxPlayer[2];

		Transform revive = Node(root, "ReviveMenu");
		// ReviveMenu is not marked asleep, so it wakes with the rest of the scene.
		ReviveMenuController reviveMenu = Add<ReviveMenuController>(root, "ReviveMenu");
		Add<UIPanel>(root, "ReviveMenu");
		Node(revive, "Picture");
		reviveMenu._useMoneyRevive = Node(revive, "UseMoney").gameObject;
		reviveMenu._reviveCost = Add<SpriteText>(revive, "UseMoney/Cost");
		// Both revive buttons call the same method. Only their parents differ: UseMoney or
		// UseSkill.
		Button(revive, "UseMoney/Revive", reviveMenu, "Revive");
		reviveMenu._useSkillRevive = Node(revive, "UseSkill").gameObject;
		reviveMenu._reviveSkillCount = Add<SpriteText>(revive, "UseSkill/Count");
		Button(revive, "UseSkill/Revive", reviveMenu, "Revive");
		Button(revive, "Cancel", reviveMenu, "Cancel");
		// The four picture fields share one prefab. Fill leaves them alone because their names
		// contain "Prefab".
		reviveMenu._pic_01_Prefab = reviveMenu._pic_02_Prefab = reviveMenu._pic_03_Prefab = reviveMenu._pic_04_Prefab = (GameObject)Resources.Load("Prefabs/Blank");
	}

	static void BuildTasks(Transform root)
	{
		Transform tasks = Node(root, "Tasks");
		InGameTaskUIController ui = Add<InGameTaskUIController>(root, "Tasks");
		ui._specialTaskPanel = Asleep(Add<UIPanel>(tasks, "Current"));
		ui._currentMissionList = Add<UIScrollList>(tasks, "Current/List");
		ui._taskCompletePanel = Asleep(Add<UIPanel>(tasks, "Complete"));
		ui._list = Add<UIScrollList>(tasks, "Complete/List");
		Button(tasks, "Complete/Close", ui, "CloseCompleteTaskPanel");
		ui._taskComleteTipPanel = Asleep(Add<UIPanel>(tasks, "MissionCompleteTip"));
		ItemTaskCardController tip = Add<ItemTaskCardController>(tasks, "MissionCompleteTip/panel/ItemTaskCard");
		// With a length of zero, Fill has no slots to fill, so no corner icons are made.
		tip._cornerIcon = new GameObject[0];
		tip._finishCheckPrefab = Prefab("Sprite");
		ui._allTaskListPanel = Asleep(Add<UIPanel>(tasks, "All"));
		ui._allTaskList = Add<UIScrollList>(tasks, "All/List");
		ui._btnAllTaskListClose = Add<UIButton>(tasks, "All/Close");
		ui._indicatorUp = Node(tasks, "All/Up").gameObject;
		ui._indicatorDown = Node(tasks, "All/Down").gameObject;
		ui._softCurrencyText = Add<SpriteText>(tasks, "All/Coins");
		ui._hardCurrencyText = Add<SpriteText>(tasks, "All/Gems");
		ui._btnCurrentTaskTip = Add<UIButton>(tasks, "CurrentTip");
		ui._btnTapjoy = Asleep(Add<UIButton>(tasks, "Tapjoy")); // hidden by its Awake
		ui._itemTaskCarPrefab = Prefab("ItemTaskCard");
		// rewardTypeIcon has no "prefab" in its name, but its slots are already set, so Fill
		// passes over them.
		ui._rewardTypeIcon = new[] { Prefab("Sprite"), Prefab("Sprite"), Prefab("Sprite") };
		ui._showMile = 0.3f;

		// The chest data is copied from the TaskChestManager on the loaded resource object.
		Add<TaskChestManager>(root, "TaskChest")._chestData = ((GameObject)Resources.Load("Tasks/TaskChestManager")).GetComponent<TaskChestManager>()._chestData;
	}

	// The popup and window managers live across loads, each on its own root object.
	static void BuildPopups()
	{
		// With no parent, Node never looks for an existing object. Each call makes a new root
		// object.
		Add<WindowManager>(null, "WindowManager");
		PopupManager popups = Add<PopupManager>(null, "PopupManager");
		// There are six entries, in this order, all using the same Popup prefab. Each one is
		// labelled by its name.
		popups._popupPrefabs = System.Array.ConvertAll(new[] { "Small", "Medium", "Big", "Loading", "Info", "ItemInfo" }, n =>
		{
			PopupManager.Popups p = new PopupManager.Popups();
			p._comment = n;
			p._popupWindow = Prefab("Popup");
			return p;
		});
		// There is one icon for each enum name, in the order that Enum.GetNames returns them.
		popups._icons = System.Array.ConvertAll(System.Enum.GetNames(typeof(PopupManager.WindowIconType)), n =>
		{
			PopupManager.WindowIcons icon = new PopupManager.WindowIcons();
			icon._name = n;
			icon._windowIcon = Prefab("Sprite");
			return icon;
		});
	}
}
