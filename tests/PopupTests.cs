using UnityEngine;
using Xunit;

// Popups: the main menu's cloud prompt (three buttons) and its answer (one button), the store's offer of coins (two
// buttons); then how popups stack, wait in the queue and close.
public class PopupTests
{
	static string Message(GameObject window) { return window.GetComponent<PopupControl>()._msgLabel.Text; }

	[Fact]
	public void OneTwoAndThreeButtonPopupsOpenCloseAndCallBack()
	{
		GameSession.Start(true);
		GameSession.Start(false);

		GameSession.Run("send CombatSceneRoot/MainMenu ShowICloudScreen");
		Assert.Equal("Load", GameSession.Text("Popup(Clone)/One/Label"));
		Assert.Equal("Save", GameSession.Text("Popup(Clone)/Two/Label"));
		Assert.Null(GameObject.Find("Popup(Clone)/Three"));
		GameSession.Run("tap Popup(Clone)/Cancel");
		Assert.False(WindowManager.Instance.IsShowing());
		Assert.Null(GameObject.Find("Popup(Clone)"));

		// Save closes the prompt and answers in a one-button popup (no cloud on this device).
		GameSession.Run("send CombatSceneRoot/MainMenu ShowICloudScreen", "tap Popup(Clone)/Two");
		Assert.Equal("Could not connect to the cloud.", GameSession.Text("Popup(Clone)/Message"));
		Assert.Equal("OK", GameSession.Text("Popup(Clone)/One/Label"));
		Assert.Null(GameObject.Find("Popup(Clone)/Two"));
		GameSession.Run("tap Popup(Clone)/One");
		Assert.Null(GameObject.Find("Popup(Clone)"));

		Game.Instance.PlayerProfile.SetCurrency(0);
		GameSession.Run("tap CombatSceneRoot/MainMenu/StoreBtn", "tap CombatSceneRoot/Store/Panel/List/ItemVehicleCard(Clone)/Buy");
		Assert.Equal("No Thanks", GameSession.Text("Popup(Clone)/One/Label"));
		Assert.Equal("OK", GameSession.Text("Popup(Clone)/Two/Label"));
		GameSession.Run("tap Popup(Clone)/Two");
		Assert.Null(GameObject.Find("Popup(Clone)"));
		Assert.True(StoreController.Instance.ShowingIap);
	}

	[Fact]
	public void PopupsStackWithTheNewestOnTopQueueWhenFullAndCloseFromTheTop()
	{
		GameSession.Start(true);
		PopupManager popups = PopupManager.Instance;
		WindowManager windows = WindowManager.Instance;

		popups.ShowSimplePopup("A", "first", PopupManager.PopupType.Medium);
		popups.ShowSimplePopup("B", "second", PopupManager.PopupType.Medium);
		popups.ShowSimplePopup("B", "again", PopupManager.PopupType.Medium);
		GameSession.Run("wait 0.1");
		GameObject a = GameObject.Find("Popup(Clone)");
		Assert.Equal("second", Message(windows.Window));
		Assert.Equal(60f, a.transform.position.z);
		Assert.Equal(51f, windows.Window.transform.position.z);
		Assert.Equal(51.005f, windows.GetComponent<BoxCollider>().center.z, 3);

		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.Same(a, windows.Window);
		Assert.Single(Object.FindObjectsOfType(typeof(PopupControl)));

		// Seven fit (z 60 down to 6); the eighth waits until one closes.
		for (int i = 2; i <= 8; i++)
			popups.ShowSimplePopup("P" + i, "popup " + i, PopupManager.PopupType.Medium);
		GameSession.Run("wait 0.1");
		Assert.Equal(7, Object.FindObjectsOfType(typeof(PopupControl)).Length);
		Assert.Equal("popup 7", Message(windows.Window));
		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.Equal("popup 8", Message(windows.Window));
		Assert.Equal(6f, windows.Window.transform.position.z);

		// Closing all drops the queue too; a popup queued later shows its own texts.
		popups.ShowSimplePopup("P9", "popup 9", PopupManager.PopupType.Medium);
		windows.CloseAllWindows();
		GameSession.Run("wait 0.1");
		Assert.False(windows.IsShowing());
		Assert.Empty(Object.FindObjectsOfType(typeof(PopupControl)));
		for (int i = 1; i <= 8; i++)
			popups.ShowSimplePopup("Q" + i, "again " + i, PopupManager.PopupType.Medium);
		GameSession.Run("wait 0.1");
		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.Equal("again 8", Message(windows.Window));
	}

	static GameObject PopupPrefab(PopupManager.PopupType type)
	{
		GameObject prefab = (GameObject)Object.Instantiate(Resources.Load("UI/Popup"));
		prefab.active = false;
		PopupManager.Instance._popupPrefabs[(int)type]._popupWindow = prefab;
		return prefab;
	}

	// A popup closes only itself: one with two animated panels closes once, one without a panel leaves the screen, and
	// an info popup whose time runs out under a newer popup closes when it is on top again.
	[Fact]
	public void APopupClosesOnlyItself()
	{
		GameSession.Start(true);
		GameSession.Start(false);
		PopupManager popups = PopupManager.Instance;
		WindowManager windows = WindowManager.Instance;
		PopupControl animated = PopupPrefab(PopupManager.PopupType.Big).GetComponent<PopupControl>();
		animated._animatedPanels = new[] { new GameObject("In").AddComponent<UIPanel>(), new GameObject("Out").AddComponent<UIPanel>() };
		foreach (UIPanel panel in animated._animatedPanels) panel.transform.parent = animated.transform;
		Object.DestroyImmediate(PopupPrefab(PopupManager.PopupType.Small).GetComponent<UIPanel>());
		int closed = 0;
		popups.EventPopupClosed += type => closed++;

		popups.ShowSimplePopup("A", "first", PopupManager.PopupType.Medium);
		popups.ShowSimplePopup("B", "two panels", PopupManager.PopupType.Big);
		GameSession.Run("wait 0.1");
		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.Equal(1, closed);
		Assert.Equal("first", Message(windows.Window));

		popups.ShowSimplePopup("C", "no panel", PopupManager.PopupType.Small);
		GameObject noPanel = windows.Window;
		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.False(noPanel);
		Assert.Equal("first", Message(windows.Window));

		popups.ShowInfoPopup("info", 1f);
		popups.ShowSimplePopup("D", "newer", PopupManager.PopupType.Medium);
		GameSession.Run("wait 1.5");
		Assert.Equal("newer", Message(windows.Window));
		popups.ClosePopup();
		GameSession.Run("wait 0.1");
		Assert.Equal("first", Message(windows.Window));
	}
}
