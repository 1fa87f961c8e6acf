using UnityEngine;

/// <summary>
/// The menus over a run: the pause menu, the options (from the pause menu or the main menu) and the
/// result menu, which settles the run's distance, gold and stars when it opens.
/// </summary>
public class InGameMenuController : MonoBehaviour
{
    public UIPanel _pauseMenuPanel;
    public UIPanel _optionMenuPanel;
    public UIPanel _resultMenuPanel;
    public SpriteText _soundText;
    public SpriteText _controlText;
    public SpriteText _notificationsText;
    public ResultMenuController _resultMenu;
    public SfxPlayer _btnTapSfx;

    public bool isShowingInGamePauseMenu;
    public bool isShowingOptionMenu;
    public bool isShowingResult;
    /// <summary>
    /// The options were opened from the main menu, so closing them goes back there.
    /// </summary>
    public bool _bIsMainMenu;

    private static InGameMenuController _instance = null;
    public static InGameMenuController Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public SfxPlayer BtnTapSfx
    {
        get { return _btnTapSfx; }
    }

    public bool IsOpeningResultMenu
    {
        get { return isShowingResult; }
    }

    #region Pause menu
    /// <summary>
    /// Pauses the run and shows the pause menu with the current missions.
    /// </summary>
    public void OpenPauseMenu()
    {
        if (isShowingInGamePauseMenu)
        {
            return;
        }
        isShowingInGamePauseMenu = true;
        Game.Instance.Pause(true);
        _pauseMenuPanel.BringIn();
        InGameTaskUIController.Instance.ShowCurrentTask();
        _btnTapSfx.Play();
    }

    public void ClosePauseMenu()
    {
        isShowingInGamePauseMenu = false;
        _pauseMenuPanel.Dismiss();
        InGameTaskUIController.Instance.CloseCurrentTask();
        Game.Instance.Resume();
    }
    #endregion

    #region Options
    public void OpenOptionMenuWithMainMenu()
    {
        _bIsMainMenu = true;
        OpenOptionMenu();
    }

    /// <summary>
    /// From the pause menu, the options take its place while the run stays paused.
    /// </summary>
    public void OpenOptionMenu()
    {
        if (isShowingInGamePauseMenu)
        {
            isShowingInGamePauseMenu = false;
            _pauseMenuPanel.Dismiss();
            InGameTaskUIController.Instance.CloseCurrentTask();
        }
        isShowingOptionMenu = true;
        ShowOptions();
        _optionMenuPanel.BringIn();
        _btnTapSfx.Play();
    }

    /// <summary>
    /// Effects and music go on and off together; turning sound on restarts nothing, so the music
    /// starts again here.
    /// </summary>
    public void ToggleSound()
    {
        SettingsManager.Instance.SoundEnabled = !SettingsManager.Instance.SoundEnabled;
        _btnTapSfx.Play();
        if (SettingsManager.Instance.SoundEnabled)
        {
            if (_bIsMainMenu)
            {
                BGMusic.Instance.PlayOnMainMenu();
            }
            else
            {
                BGMusic.Instance.PlayRandom();
            }
        }
        ShowOptions();
    }

    /// <summary>
    /// Tilt steers with the phone; otherwise the HUD's stick steers, so it shows only then.
    /// </summary>
    public void ToggleControl()
    {
        SettingsManager.Instance.UseAccControl = !SettingsManager.Instance.UseAccControl;
        if (SettingsManager.Instance.UseAccControl)
        {
            HUDManager.Instance.DisableShowCarController();
        }
        else
        {
            HUDManager.Instance.ActiveShowCarController();
        }
        _btnTapSfx.Play();
        ShowOptions();
    }

    /// <summary>
    /// Kept in the preferences as Game's notification alert keeps it; unset is on.
    /// </summary>
    public void ToggleNotifications()
    {
        string enabled = NotificationsEnabled ? "false" : "true";
        ANotificationManager.ToggleEnabled(enabled == "true");
        PlayerPrefs.SetString("AndroidNotifications", enabled);
        PlayerPrefs.Save();
        AFlurry.LogEvent("NOTIFICATIONS_TOGGLED", enabled);
        _btnTapSfx.Play();
        ShowOptions();
    }

    bool NotificationsEnabled
    {
        get { return PlayerPrefs.GetString("AndroidNotifications", "true") == "true"; }
    }

    void ShowOptions()
    {
        LocaleManager locale = LocaleManager.Instance;
        _soundText.Text = locale.GetString(SettingsManager.Instance.SoundEnabled ? "STR_OPTION_SOUND_ON" : "STR_OPTION_SOUND_OFF");
        _controlText.Text = locale.GetString(SettingsManager.Instance.UseAccControl ? "STR_OPTION_CONTROL_TILT" : "STR_OPTION_CONTROL_STICK");
        _notificationsText.Text = locale.GetString(NotificationsEnabled ? "STR_OPTION_NOTIFICATIONS_ON" : "STR_OPTION_NOTIFICATIONS_OFF");
    }

    /// <summary>
    /// The choices made are saved; then the main menu takes its buttons back, or the pause menu
    /// returns.
    /// </summary>
    public void CloseOptionMenu()
    {
        isShowingOptionMenu = false;
        _optionMenuPanel.Dismiss();
        Game.Instance.Save();
        if (_bIsMainMenu)
        {
            _bIsMainMenu = false;
            MainMenuManager.Instance.ClearState();
        }
        else if (!isShowingInGamePauseMenu)
        {
            OpenPauseMenu();
        }
    }
    #endregion

    #region Result menu
    /// <summary>
    /// Settles the lost run: its gold is the coins picked up plus the level's pay per metre, and
    /// it is added with the stars to the profile, the best and total distances are recorded and
    /// saved, and the result menu shows them.
    /// </summary>
    public void OpenResultMenu()
    {
        CarState carState = Game.Instance.Player.SelfCarState;
        PlayerProfile profile = Game.Instance.PlayerProfile;
        float reachMile = carState.GetMiles;
        bool isNewRecord = reachMile > profile.PlayerAchievement.BestMile;
        int gold = HUDManager.Instance.RewardBar
            + Mathf.RoundToInt(Game.Instance.GetCurLevelData().RewardSCPerMetre * carState.Distance);
        int star = HUDManager.Instance.EnergyStarCounter;

        profile.PlayerAchievement.BestMile = reachMile;
        profile.PlayerAchievement.TotalMileage += reachMile;
        profile.PlayerAchievement.ResultGold += gold;
        profile.AddCurrency(gold);
        profile.AddStar(star);
        Game.Instance.Save();

        _resultMenu.InitResultMenu(reachMile, profile.PlayerAchievement.BestMile, star, isNewRecord, gold);
        ShowResultMenu();
        RateManager.Instance.Check(reachMile);
    }

    public void ShowResultMenu()
    {
        isShowingResult = true;
        _resultMenu.UpdateValidPowerUpItemNumber();
        _resultMenuPanel.BringIn();
    }

    public void CloseResultMenu()
    {
        isShowingResult = false;
        _resultMenuPanel.Dismiss();
    }
    #endregion
}
