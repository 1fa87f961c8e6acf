// The first scene and "emptyScene". The first scene holds:
// - "WindowManager" and "PopupManager" (kept across loads; built by CombatScene.BuildPopupManagers);
// - "Download": the loading display (DownloadController, LoadingTip; Bg/LoadingPercent, Bg/progressBar);
// - "Game": DontDestroy, SettingsManager, RateManager, FlurryManager, RemotePurchase, TutorialManager, SceneManager
//   and Game, awake in that order (Game.Awake loads the save into the managers before it);
// - "ManagerSpawner": on its Start, the manager prefabs Resources/Prefabs/Managers/<name> (each kept across loads).
using UnityEngine;

public static class FirstScene
{
	static readonly string[] Managers = { "SoundManager", "LocaleManager", "TipManager", "TaskManager", "StorePriceManager",
		"StatisticsManager", "StatisticDebugInfo", "CheatManager", "ForceUpdateManager", "ABTestManager", "FriendManager",
		"GameCenterControl", "LeaderboardManager", "Spawner", "BGMusic" };

	public static void Build()
	{
		CombatScene.BuildPopupManagers();
		GameObject download = new GameObject("Download");
		download.AddComponent<DontDestroy>();
		GameObject bg = Child(download, "Bg");
		Child(bg, "LoadingPercent").AddComponent<SpriteText>();
		Child(bg, "progressBar").AddComponent<UIProgressBar>();
		DownloadController downloadController = download.AddComponent<DownloadController>();
		downloadController._downloadingLabel = Child(bg, "DownloadingLabel");
		downloadController._loadingLabel = Child(bg, "LoadingLabel");
		download.AddComponent<LoadingTip>()._text = Child(bg, "Tip").AddComponent<SpriteText>();

		GameObject go = new GameObject("Game");
		go.active = false;
		go.AddComponent<DontDestroy>();
		go.AddComponent<SettingsManager>();
		go.AddComponent<RateManager>();
		go.AddComponent<FlurryManager>();
		go.AddComponent<RemotePurchase>();
		go.AddComponent<TutorialManager>()._tutorialDataList = (TutorialDataList)Resources.Load("Tutorial/TutorialDataList");
		go.AddComponent<SceneManager>();
		Game game = go.AddComponent<Game>();
		game.mainCameraObject = (GameObject)Resources.Load("Prefabs/MainCamera");
		game._simpleSkyPrefabId = "Sky/SimpleSky";
		game.airflow = (GameObject)Resources.Load("Effects/Airflow");
		game._areaList = new[] { (AreaData)Resources.Load("Areas/Area0"), (AreaData)Resources.Load("Areas/Area1") };
		game._itemDataList = System.Array.ConvertAll(new[] { "Vehicles", "Weapons", "Skills", "Consumables", "Bank" }, n => (ItemDataList)Resources.Load("Items/" + n));
		game._reviveData = (ReviveData)Resources.Load("ReviveData");
		game.CommonObstacleMaterial = new Material();
		game.ObstacleTextures = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
		game._UIMaterial = new Material();
		game._UITextures = new[] { new Texture2D(), new Texture2D() };
		game._carShaders = new[] { new Shader(), new Shader(), new Shader() };

		new GameObject("ManagerSpawner").AddComponent<ManagerSpawner>().managerList =
			System.Array.ConvertAll(Managers, n => (GameObject)Resources.Load("Prefabs/Managers/" + n));
		go.active = true;
	}

	public static void BuildEmpty()
	{
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
