/*
 * Drives the in-game menu layer through bound properties and commands. Start registers this object
 * as a binding source and opens a banner ad. Game code then calls the public Show, Update and Hide
 * methods to set MenuSwitcher, the timers, the countdown and the death info. The pause, exit and
 * death paths freeze or cover play by hiding uiCamera, and pause and exit also set Time.timeScale
 * to 0 before opening a named message box; the continue or No path restores both. The ReadyTime,
 * DeathTime and AlarmTime setters restart their particle system when SetProperty returns true.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using Gravity.ColorRoad;
using ColorRoadLib.LevelData;
using Gravity.Platform.Android;
using Gravity.Platform;

public class GameMenuViewModel : BindableMonoBehaviour
{
    #region Field

    private const string BindName = "GameMenuViewModel";
    /// <summary>
    /// Two-digit minutes and seconds; UpdateRoundTime(3, 7) yields "03:07".
    /// </summary>
    private const string TimeFormat = "{0:00}:{1:00}";
    /// <summary>
    /// Hidden while a pause box, an exit box or the death menu covers the game, and shown again
    /// when play resumes; several methods use it without a null check, so it must be assigned.
    /// </summary>
    public GameObject uiCamera;

    /// <summary>
    /// Reused by UpdateRoundTime, which clears and refills this one builder on every tick.
    /// </summary>
    private StringBuilder timerBuilder = new StringBuilder();

    /// <summary>
    /// Escape is only acted on while this is false; GameExit sets it while its box is open, and the
    /// box's No and OnGameExitComplete reset it to false.
    /// </summary>
    private bool pressEscapeKey = false;

    /// <summary>
    /// Read from WBServiceProvider.Instance in Start; CloseBanner skips its call while this is
    /// still null.
    /// </summary>
    private WBServiceProvider wbProvider;
    
    #region Info Panel
    // Info Panel

    private int eatCount;
    private string roundTime;
    private int deathTime;
    private string killerName;
    private int readyTime;
    private bool isReady;
    private string alarmTime;

    private MenuSwitch menuSwitcher;
    private bool countDownEffect;
    private bool showCountDown;
    private bool showDeathMenu;
    
    /// <summary>
    /// Fired by ShowCountDownMenu once for each new second it shows.
    /// </summary>
    private AnimatorTrigger countDownTrigger = new AnimatorTrigger();

    #endregion
    #region Animation Field

    /// <summary>
    /// Last second shown by ShowCountDownMenu. It starts at 0, so a first call with second 0 only
    /// shows the panel.
    /// </summary>
    private int preCountDown;

    #endregion

    #region ReadyParticle

    /// <summary>
    /// Replayed from the start each time ReadyTime changes; HideReadyMenu stops it.
    /// </summary>
    public ParticleSystem readyParticle;

    #endregion

    #region DeathParticle

    /// <summary>
    /// Replayed from the start each time DeathTime changes; HideDeathMenu stops it.
    /// </summary>
    public ParticleSystem deathParticle;

    #endregion

    #region AlarmParticle

    /// <summary>
    /// Replayed whenever AlarmTime changes, which happens in both ShowCountDownMenu and
    /// ShowAlarmTimeMenu; HideAlarmTimeMenu stops it.
    /// </summary>
    public ParticleSystem alarmParticle;

    #endregion
    #endregion
    #region Property

    public AnimatorTrigger CountDownTrigger { get { return countDownTrigger; } set { SetProperty(ref countDownTrigger, value); } }

    public bool CountDownEffect { get { return countDownEffect; } set { SetProperty(ref countDownEffect, value); } }
    public bool ShowCountDown { get { return showCountDown; } set { SetProperty(ref showCountDown, value); } }
    public bool ShowDeathMenu { get { return showDeathMenu; } set { SetProperty(ref showDeathMenu, value); } }

    public bool IsReady { get { return isReady; } set { SetProperty(ref isReady, value); } }

    public MenuSwitch MenuSwitcher { get { return menuSwitcher; } set { SetProperty(ref menuSwitcher, value); } }

    public int EatCount { get { return eatCount; } set { SetProperty(ref eatCount, value); } }
    
    public string RoundTime { get { return roundTime; } set { SetProperty(ref roundTime, value); } }

    /// <summary>
    /// Stop then Play restarts the effect even if it is still running, so each new value gets a
    /// fresh burst; a call that leaves the value unchanged skips the restart.
    /// </summary>
    public int DeathTime { get { return deathTime; } set { if(SetProperty(ref deathTime, value)) { deathParticle.Stop(); deathParticle.Play(); } } }
    public string KillerName { get { return killerName; } set { SetProperty(ref killerName, value); } }
    public int ReadyTime { get { return readyTime; } set { if(SetProperty(ref readyTime, value)) { readyParticle.Stop(); readyParticle.Play(); } } }
    public string AlarmTime { get { return alarmTime; } set { if(SetProperty(ref alarmTime, value)) { alarmParticle.Stop(); alarmParticle.Play(); } } }

    #region Command

    public ICommand PauseGame { get; private set; }
    public ICommand Continue { get; private set; }
    public ICommand BackMainMenu { get; private set; }

    #endregion

    #endregion

    #region Singleton

    /// <summary>
    /// When the cached instance is null or destroyed, Unity's bool test on objects is false and the
    /// scene is searched again. If no object is found, this returns null after a log line, so
    /// callers must handle null.
    /// </summary>
    public static GameMenuViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GameMenuViewModel)) as GameMenuViewModel;
                if (!instance)
                {
                    Debug.Log("Can not find GameMenuViewModel instance");
                }
            }
            return instance;
        }
    }
    private static GameMenuViewModel instance;

    #endregion

    // Unity ----------------------------------------------------------------------------

    #region Unity Method

    private void Awake()
    {
        // Cached in Awake, so Instance needs no scene search once this object has woken.
        instance = this;
    }

    private void Start()
    {
        wbProvider = WBServiceProvider.Instance;
        ServiceProviderManager providerManager = ServiceProviderManager.Instance;
        if (providerManager != null)
        {
            // The platform's exit result reaches OnGameExitComplete through this event.
            providerManager.OnGameExitComplete += OnGameExitComplete;
        }

        // Writes the field directly, so the reset bypasses SetProperty.
        eatCount = 0;

        // Until Start runs, PauseGame, Continue and BackMainMenu are null.
        PauseGame = new RelayCommand(EnterPauseMenu);
        Continue = new RelayCommand(ContinueGame);
        BackMainMenu = new RelayCommand(ReturnHomeTown);
        
        BindingManager.Instance.AddSource(this, BindName);
        // OpenBanner uses wbProvider, so it must run after the assignment above.
        OpenBanner();
    }

    private void Update()
    {
        // GetKeyUp fires once per release, and Unity reports the Android back button as Escape.
        // The press is ignored while an exit box is pending or the virtual head controller is in
        // its own state.
        if (Input.GetKeyUp(KeyCode.Escape) && !pressEscapeKey && !VirtualHeadController.Instance.InVirtualHeadControllerState)
        {
            GameExit();
        }
    }

    private void OnDisable()
    {
        // Clearing the cache makes the next Instance call search the scene instead of returning a
        // disabled object.
        instance = null;
    }

    private void OnDestroy()
    {
        // The banner is closed before this object leaves the binding sources.
        CloseBanner();
        BindingManager.Instance.RemoveSource(this);
    }

    private void EnterPauseMenu()
    {
        uiCamera.SetActive(false);
        // Pausing stops scaled time and hides the UI camera; ContinueGame undoes both.
        Time.timeScale = 0;
        MessageBoxManager.Instance.Open("PauseMessageBox", new MessageBoxManager.MessageBoxArgs());
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.PauseGame);
        // The ad result is ignored, and the pause box stays open however the ad ends.
        AdvertisementManager.Instance.Show(advertisementItem.AdSceneID, advertisementItem.ItemAdsType, ((AdsResult result) => {
			return;
		}));
    }

    private void GameExit()
    {
        // The exit ad and the platform ExitGame call come before the local box opens. The
        // platform's answer arrives later through OnGameExitComplete.
        OpenExitGameAd();
        ServiceProviderManager.Instance.ExitGame();
        pressEscapeKey = true;
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        // Yes quits the application. Any other result closes the box, undoes the freeze below and
        // lets Escape work again.
        args.resultCallback = (result) => {
            if (result == MessageBoxResult.Yes)                    
            {
                MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                Application.Quit();
            }
            else
            {
                MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                Time.timeScale = 1;
                uiCamera.SetActive(true);
                pressEscapeKey = false;
            }
        };
	
        // The freeze is applied just before the box opens, so the box appears over a stopped game.
        uiCamera.SetActive(false);
        Time.timeScale = 0;
        MessageBoxManager.Instance.Open("ExitMessagebox", args);
    }
    
    private void OpenExitGameAd()
    {
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ExitGame);
        // Reads WBServiceProvider.Instance directly instead of the cached wbProvider.
        WBServiceProvider.Instance.OpenAds(advertisementItem.AdSceneID);
    }

    private void OnGameExitComplete(bool isExit)
    {
        // True quits. Otherwise only the Escape guard is cleared, and the exit box, time scale and
        // camera stay as they are.
        if(isExit)
        {
            Application.Quit();
        }

        pressEscapeKey = false;
    }

    [ContextMenu("Exit")]
    public void OnShowGameExitComplete()
    {
        pressEscapeKey = false;
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.resultCallback = (result) =>
        {
            if (result == MessageBoxResult.Yes)
            {
                MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                Application.Quit();
            }
            else
            {
                MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                Time.timeScale = 1;
                uiCamera.SetActive(true);
            }
        };

        uiCamera.SetActive(false);
        Time.timeScale = 0;
        MessageBoxManager.Instance.Open("ExitMessagebox", args);
    }
    
    private void ContinueGame()
    {
        // Bound to Continue; reverses EnterPauseMenu's freeze and closes the pause box.
        Time.timeScale = 1;
        uiCamera.SetActive(true);
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
    }

    private void ReturnHomeTown()
    {
        CloseBanner();
        // Time.timeScale is global, so it must be reset before MainMenu loads or the next scene
        // would stay frozen after a pause.
        Time.timeScale = 1;
        SceneLoaderManager.LoadScene("MainMenu");
    }

    #endregion ------------------------------------------------------------------------

    #region Function

    // Info Panel

    public void AddEatCount()
    {
        // Goes through the property so bindings see each increment.
        EatCount++;
    }



    public void UpdateRoundTime(int minute, int second)
    {
        // The builder is cleared before formatting; minute 12 and second 5 give "12:05", and a
        // minute value of 100 prints in full as "100:05".
        timerBuilder.Remove(0, timerBuilder.Length);
        timerBuilder.AppendFormat(TimeFormat, minute, second);
        RoundTime = timerBuilder.ToString();
    }

    public void ShowDeathMenuAction(string name)
    {
        ShowDeathMenu = true;
        // The killer's name is wrapped in a red rich-text color tag ahead of the fixed message
        // text.
        KillerName = string.Format("<color=red>{0}</color>吞食了你", name);
        // The camera stays hidden until HideDeathMenu shows it again.
        uiCamera.SetActive(false);
    }

    public void UpdateDeathTime(int second)
    {
        DeathTime = second;
    }

    public void HideDeathMenu()
    {
        ShowDeathMenu = false;
        deathParticle.Stop();
        uiCamera.SetActive(true);
    }

    public void ShowGamingMenu()
    {
    }

    public void ShowReadyMenu()
    {
        MenuSwitcher = MenuSwitch.ReadyMenu;
    }

    public void UpdateReadyTime(int second)
    {
        ReadyTime = second;
    }

    public void HideReadyMenu()
    {
        readyParticle.Stop();
        MenuSwitcher = MenuSwitch.None;
    }

    public void CountDownEffectState(bool state = true)
    {
        // A call with the current state does nothing; with no argument the state is set to true.
        if (CountDownEffect == state) return;
        CountDownEffect = state;
    }

    public void ShowCountDownMenu(int second)
    {
        // The panel is shown on every call, even when the second repeats.
        if(!ShowCountDown)
        {
            ShowCountDown = true;
        }

		// Calls with 3, 3 and then 2 set AlarmTime and fire the trigger twice. HideCountDownMenu
		// does not reset preCountDown, so reopening with the last shown second fires nothing.
		if (preCountDown == second)
		{
			return;
		}
		preCountDown = second;

		AlarmTime = second.ToString();
        CountDownTrigger.SetTrigger();
    }

    public void HideCountDownMenu()
    {
        ShowCountDown = false;
    }

    public void ShowAlarmTimeMenu(int second)
    {
        // This shares AlarmTime with the countdown, but a suffix follows the number here, so the
        // text differs and alarmParticle restarts.
        AlarmTime = second.ToString() + "秒倒计时";
        MenuSwitcher = MenuSwitch.AlarmMenu;
    }

    public void HideAlarmTimeMenu()
    {
        // The particle is stopped before the menu switches to None.
        alarmParticle.Stop();
        MenuSwitcher = MenuSwitch.None;
    }

    /// <summary>
    /// When a reward video for the level-fail slot is available, the results open once it ends,
    /// however it ends.
    /// </summary>
    public void ShowSettlementMenu()
    {
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.LevelFail);
        // With no video ready, the results open at once.
        if(AdvertisementManager.Instance.IsRewardVideoAvailable(advertisementItem.AdSceneID))
		{
			AdvertisementManager.Instance.Show(advertisementItem.AdSceneID, advertisementItem.ItemAdsType, (result) => {
				ShowSettlementMenuAction();
			});
        }
        else
        {
            ShowSettlementMenuAction();
        }
    }
    
    private void ShowSettlementMenuAction()
    {
        // MenuSwitcher is set for every mode, but only Normal and Solo open a settlement box here;
        // BattleRoyale and any other mode get none.
        MenuSwitcher = MenuSwitch.GameOverMenu;
        switch (LevelItemManager.Instance.LevelMode)
        {
            case LevelMode.Normal:
                MessageBoxManager.Instance.Open("GameSettlementMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
                break;
            case LevelMode.Solo:
                MessageBoxManager.Instance.Open("SoloGameSettlementMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
                break;
        }
    }

    public void ShowWinnerEffect()
    {
        MenuSwitcher = MenuSwitch.WinnerEffect;
    }

    #region Advertisement

    private void OpenBanner()
    {
        // Opened in Start and closed in OnDestroy and ReturnHomeTown, each time on the
        // MainMenuBanner slot.
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        wbProvider.OpenAds(advertisementItem.AdSceneID);
    }

    private void CloseBanner()
    {
        if (wbProvider != null)
        {
            AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            wbProvider.CloseAds(advertisementItem.AdSceneID);
        }
    }

    private void OpenBackGameAd()    //loading界面切回来显示一条广告
    {
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.BackGame);
        WBServiceProvider.Instance.OpenAds(advertisementItem.AdSceneID);
    }

    private void OpenLevelAd(bool isFail)
    {
        // isFail picks the LevelFail slot; otherwise the LevelSuccess slot is used.
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(isFail ? AdCategory.LevelFail : AdCategory.LevelSuccess);
        WBServiceProvider.Instance.OpenAds(advertisementItem.AdSceneID);
    }

    #endregion 

    #endregion
}
