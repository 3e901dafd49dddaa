/*
 * Runs the rematch flow from a settlement screen. GameAgain maps the current LevelMode to a
 * GameType and resets the power-up choice. It then opens a power-up box if a reward video is
 * ready, or goes straight to matching if not. Choosing a different power-up needs a successful
 * reward video unless one already succeeded since the last rematch. Non-solo games run virtual
 * matchmaking before StartGameAction, which loads the scene pair, sends analytics and hands the
 * chosen power-up to PlayerPowerUpController. Start also hooks the mode's settlement box so
 * PowerUpAdAvalible is recomputed.
 */
using UnityEngine;
using Gravity.ColorRoad;
using Gravity.DataBinding;

public class InGameStartGameViewModel : BindableMonoBehaviour
{
    #region Field

    public const string BindName = "InGameStartGameViewModel";
    
    /// <summary>
    /// Nomal is what UnEquipPowerUp selects and what every rematch resets to.
    /// </summary>
    private PowerUpType selectedPowerUp;
    /// <summary>
    /// True once a reward video succeeded since the last rematch; while it is true, power-up
    /// switches skip the ad.
    /// </summary>
    private bool powerUpAdHide;   
    private bool powerUpAdAvalible;
    /// <summary>
    /// Set only by SelectGameType; until GameAgain runs it keeps the enum's default value, which
    /// FindVirtualPlayer would then read.
    /// </summary>
    private GameType startGameType;   
    
    #endregion

    #region Property

    public PowerUpType SelectedPowerUp { get { return selectedPowerUp; } set { SetProperty(ref selectedPowerUp, value); } }
    public bool PowerUpAdHide { get { return powerUpAdHide; } set { SetProperty(ref powerUpAdHide, value); } }
    public bool PowerUpAdAvalible { get { return powerUpAdAvalible; } set { SetProperty(ref powerUpAdAvalible, value); } }

    public ICommand GameAgain { get; set; }
    public ICommand UnEquipPowerUp { get; set; }
    public ICommand ScaleUpPowerUp { get; set; }
    public ICommand SpeedUpPowerUp { get; set; }
    public ICommand StartGame { get; set; }
    public ICommand ExitChoosePowerUp { get; set; }

    #endregion

    #region Singleton

    public static InGameStartGameViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(InGameStartGameViewModel)) as InGameStartGameViewModel;
                if (!instance)
                {
                    Debug.Log("Can not find InGameStartGameViewModel instance");
                }
            }
            return instance;
        }
    }
    private static InGameStartGameViewModel instance;

    #endregion

    // Unity ----------------------------------------------------------------------------

    #region Unity Method

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // LevelMode is read when the command runs, not when Start runs.
        GameAgain = new RelayCommand(()=>{SelectGameType(LevelItemManager.Instance.LevelMode);});    
        UnEquipPowerUp = new RelayCommand(() => { ChoosePowerUp(PowerUpType.Nomal); });
        ScaleUpPowerUp = new RelayCommand(() => { ChoosePowerUp(PowerUpType.ScaleUp); });
        SpeedUpPowerUp = new RelayCommand(() => { ChoosePowerUp(PowerUpType.SpeedUp); });
        StartGame = new RelayCommand(FindVirtualPlayer);
        ExitChoosePowerUp = new RelayCommand(() =>
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        });
        // Each mode registers on the settlement box it opens, and the callback recomputes
        // PowerUpAdAvalible when that box's state event fires; other modes register nothing.
        switch (LevelItemManager.Instance.LevelMode)
        {
            case LevelMode.BattleRoyale:
                MessageBoxManager.Instance.RegisterStateEvent("RoyaleStatisticMenu", () => {PowerUpAdAvalible = VerifyPowerUpAdAvalible();}, null);
                break;
            case LevelMode.Normal:
                MessageBoxManager.Instance.RegisterStateEvent("GameSettlementMenu", () => {PowerUpAdAvalible = VerifyPowerUpAdAvalible();}, null);
                break;
            case LevelMode.Solo:
                MessageBoxManager.Instance.RegisterStateEvent("SoloGameSettlementMenu", () => { PowerUpAdAvalible = VerifyPowerUpAdAvalible(); }, null);
                break;
        }

        BindingManager.Instance.AddSource(this, BindName);
    }

    private void OnDisable()
    {
        instance = null;
    }

    private void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    #endregion ------------------------------------------------------------------------

    #region Function

    private void SelectGameType(LevelMode type)
    {
        // A LevelMode outside these three cases leaves startGameType unchanged.
        switch (type)
        {
            case LevelMode.BattleRoyale:startGameType = GameType.BattleGame; break;
            case LevelMode.Normal:startGameType = GameType.NomalGame; break;
            case LevelMode.Solo:startGameType = GameType.SoloGame; break;
        }
        // Each rematch starts with no power-up selected and asks for the ad again.
        SelectedPowerUp = PowerUpType.Nomal;
        PowerUpAdHide = false;
        // The settlement box closes before either path opens a new box.
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        // With no video ready, the selection box is skipped and the game starts with Nomal.
        if (VerifyPowerUpAdAvalible())
        {
            MessageBoxManager.Instance.Open("InGameSelectPowerUpMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs);
        }
        else
        {
            FindVirtualPlayer();//虚拟匹配寻找玩家
        }
    }

    private void FindVirtualPlayer()
    {
        // Solo starts at once. Other types open the find box and pass StartGameAction to
        // VirtualFindPlayerViewModel as its callback.
        if (startGameType == GameType.SoloGame)
        {
            StartGameAction();
        }
        else
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
            MessageBoxManager.Instance.Open("InGameVirtualFindMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs);
            VirtualFindPlayerViewModel.Instance.FindVirtualPlayer(startGameType, StartGameAction ,true);
        }
    }

    private bool VerifyPowerUpAdAvalible()
    {
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.StartGemePowerUp);
        // Checks the same StartGemePowerUp slot that ChoosePowerUp checks before showing the
        // video.
        if(!AdvertisementManager.Instance.IsRewardVideoAvailable(advertisementItem.AdSceneID)) return false;
        return true;
    }

    private void StartGameAction()
    {
        //在战前选择这里统计 加载这个战斗场景的次数
        string levelName = GlobalInfoManager.Instance.CurrentSceneAssets;
        // The level's scene asset name is sent as its own event ahead of the mode-specific event,
        // so every start counts both.
        AnalyticsManager.Instance.SendEvent(levelName);

        switch (startGameType)
        {
            case GameType.NomalGame:
                // Each mode loads its base scene together with the level asset; for example, a
                // normal game loads "City" and levelName.
                LevelLoaderManager.LoadScene(new string[] { "City" ,levelName});
                AnalyticsManager.Instance.SendEvent("StartGame");
                break;
            case GameType.BattleGame:
                LevelLoaderManager.LoadScene(new string[] { "BattleRoyale", levelName });
                AnalyticsManager.Instance.SendEvent("StartBattleRoyale");
                break;
            case GameType.SoloGame:
                LevelLoaderManager.LoadScene(new string[] { "SoloMode" ,levelName});
                AnalyticsManager.Instance.SendEvent("StartSoloGame");
                break;
        }
        // The power-up is handed over after the load call returns, for every mode.
        PlayerPowerUpController.Instance.AddPowerUp(SelectedPowerUp);
    }

    private void ChoosePowerUp(PowerUpType type)
    {
        // Reselecting the current power-up does nothing, so no ad plays.
        if (SelectedPowerUp == type) return;
        if (PowerUpAdHide)
        {
            SelectedPowerUp = type;
        }
        else
        {
			AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.StartGemePowerUp);
			// With no video ready, the click is ignored and the old selection stays.
			if(!AdvertisementManager.Instance.IsRewardVideoAvailable(advertisementItem.AdSceneID )) return;
			AdvertisementManager.Instance.Show(advertisementItem.AdSceneID, advertisementItem.ItemAdsType, (result) => {
				// Only Succeeded applies the choice. After one success, a switch such as ScaleUp
				// to SpeedUp needs no further ad until the next rematch resets PowerUpAdHide.
				if(result == AdsResult.Succeeded)
				{
					PowerUpAdHide = true;
                    SelectedPowerUp = type;
                    AnalyticsManager.Instance.SendEvent("StartGemePowerUpAD");
                    // Each rewarded view counts 1 toward the ViewRewardVideo objective.
                    ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
				}
			});
        }
    }

    #endregion
}
