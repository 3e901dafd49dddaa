/*
 * Drives the main menu screen as a bindable view model. Start builds the flag, head-icon and
 * game-scene lists, loads the player's level and name, and creates the commands, then registers
 * the object with BindingManager under BindName. The rewarded-ad cooldown is tracked through
 * AdState; Update, a one-second coroutine and the server's claim reply all move that state.
 * Starting a game runs SelectGameType, then an optional power-up dialog, then FindVirtualPlayer
 * and finally StartGameAction, which loads the scenes. OnDestroy undoes the binding source,
 * collect-way and event registrations, and the static Instance gives other code the live object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Gravity.Platform;
using Gravity.Platform.Android;
using UnityEngine;

public class MainMenuViewModel : BindableMonoBehaviour, ICollectStartGame, ICollectWayGoToPanel
{
	public const string BindName = "MainMenuViewModel";
	/// <summary>
	/// Payload for the analytics event sent when a game scene is unlocked; SceneID holds the unlock
	/// dictionary key.
	/// </summary>
	private class UnlockScene
	{
		public string SceneID;
	}
	/// <summary>
	/// States of the main-menu reward ad. CountDown means the cooldown since LastRewardTime is
	/// still running. Valid means it has passed and a rewarded video can be shown, and Invalid
	/// means it has passed without one. None holds from the moment ViewRewardAd starts an ad until
	/// the claim reply.
	/// </summary>
	public enum AdState
	{
		None,
		Valid,
		CountDown,
		Invalid
	}

	/// <summary>
	/// Reward amount sent with ClaimNormalReward after a finished main-menu ad; the ViewAdReward
	/// property exposes it to bindings.
	/// </summary>
	public int viewAdReward = 20;
	public float waitTime = 0.2f;
	/// <summary>
	/// Icon names for the selectable flags, one FlagItemModel each; flags[0] is the default flag
	/// when the player has none stored.
	/// </summary>
	public string[] flags;

	private bool clickSettingButton;
	private bool isLastTimeAscendExp;
	private LevelState currentLevelState;
	private float expProgress;
	private float aimAscend;
	private string playerName;
	private string playerIcon;
	private string musicToggle;
	private string musicEffectToggle;
	/// <summary>
	/// Set while the exit dialog is pending, so further Escape presses do not open it again;
	/// cleared when the player declines or the provider reports no exit.
	/// </summary>
	private bool pressEscapeKey;
	private bool disableChangeName = false;
	/// <summary>
	/// Tracks whether the banner ad is shown, so OpenBanner and CloseBanner act once per change
	/// rather than once per call.
	/// </summary>
	private bool bannerOpen = false;
	//============AD_START==============
	private float adProgress;
	private string adRemainTime;
	private AdState currentAdState = AdState.None;
	/// <summary>
	/// Handle of the running DoTimeTick coroutine, kept so it can be stopped before a new one
	/// starts.
	/// </summary>
	private Coroutine timeTickTask;
	/// <summary>
	/// Cooldown length, rebuilt from Config.NormalRewardSpan minutes before each comparison with
	/// the time since LastRewardTime.
	/// </summary>
	private TimeSpan rewardGotSpan;
	//============AD_END==============
	public ICommand EnterAvatarPanel { get; set; }
	public ICommand EnterGame { get; set; }
	public ICommand EnterSoloGame { get; set; }
	public ICommand EnterBattleGame { get; set; }
	public ICommand EnterAssetsPanel { get; set; }
	public ICommand OnClickSetting { get; set; }
	public ICommand OnCloseSetting { get; set; }
	public ICommand OnClickElse { get; set; }
	public ICommand RandomNameButton { get; set; }
	public ICommand ChooseCurrentAvatar { get; set; }
    public ICommand ViewAd { get; private set; }
	public ICommand EnterFlagPanel { get; private set; }
	public ICommand OpenSignInMessageBox { get; private set; }

	public int ViewAdReward
	{
		get
		{
			return viewAdReward;
		}
		set
		{
			SetProperty(ref viewAdReward, value);
		}
	}
	public bool PowerUpAdHide
	{
		get { return powerUpAdHide; }
		set { SetProperty(ref powerUpAdHide, value); }
	}
	public bool OpenFlagWindow
	{
		get { return openFlagWindow; }
		set { SetProperty(ref openFlagWindow, value); }
	}
	public string CurrentFlagIcon
	{
		get { return currentFlagIcon; }
		set { SetProperty(ref currentFlagIcon, value); }
	}
	public bool CurrentIsHeadFlag
	{
		get { return currentIsHeadFlag; }
		set { SetProperty(ref currentIsHeadFlag, value); }
	}
	public ObservableList<FlagItemModel> FlagItemList
	{
		get { return flagItemList; }
		set { SetProperty(ref flagItemList, value); }
	}
	public ObservableList<FlagItemModel> VirtualHeadList
	{
		get { return virtualHeadList; }
		set { SetProperty(ref virtualHeadList, value); }
	}
	public BooleanEvent FlyTrigger
	{
		get { return flyTrigger; }
		set { SetProperty(ref flyTrigger, value); }
	}
	public float AdProgress
	{
		get { return adProgress; }
		set { SetProperty(ref adProgress, value); }
	}
	public string AdRemainTime
	{
		get { return adRemainTime; }
		set { SetProperty(ref adRemainTime, value); }
	}
	public AdState CurrentAdState
	{
		get { return currentAdState; }
		set { SetProperty(ref currentAdState, value); }
	}
	public ObservableList<GameSceneItemModel> GameSceneList
	{
		get { return gameSceneList; }
		set { SetProperty(ref gameSceneList, value); }
	}
	/// <summary>
	/// Write-only: assigning a view hands it to SetgameSceneListCollectionView, which installs
	/// sorting and picks the starting scene.
	/// </summary>
	public ICollectionView GameSceneListCollection
	{
		set { SetgameSceneListCollectionView(value); }
	}
	public LevelState CurrentLevelState
	{
		get
		{
			return currentLevelState;
		}
		set
		{
			SetProperty(ref currentLevelState, value);
		}
	}
	/// <summary>
	/// Computed on each read by concatenation with string.Empty; having no setter, it raises no
	/// change notice from this class.
	/// </summary>
	public string CurrentExp
	{
		get
		{
			return PlayerCharacter.Instance.PlayerMsg.CurrentLevelExp + string.Empty;
		}
	}

	public float ExpProgress
	{
		get
		{
			return expProgress;
		}
		set
		{
			SetProperty(ref expProgress, value);
		}
	}

	public string NextLevelExp
	{
		get
		{
			return PlayerCharacter.Instance.NextLevelExp + string.Empty;
		}
	}

	/// <summary>
	/// Recomputed on every read from whether the ChangeName rewarded video is available. The rename
	/// path and CantChangeNameHint raise its change notice so bindings read it again.
	/// </summary>
	public bool DisableChangeName
	{
		get
		{
			AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ChangeName);
			return !AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID);
		}
	}

	public string PlayerName
	{
		get
		{
			return playerName;
		}
		set
		{
			// Names that are empty or longer than five characters are ignored without showing an
			// ad.
			if (string.IsNullOrEmpty(value) || value.Length > 5)
			{
				return;
			}
			var adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ChangeName);
			// The name is stored only after the ChangeName ad reports Finished. On any other
			// result nothing changes, so the assigned value is dropped.
			AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
			{
				if (result == AdsResult.Finished)
				{
					// The server update, the notice and the KPI run only when SetProperty reports
					// a change, so choosing the current name again sends nothing.
					if (SetProperty(ref playerName, value))
					{
						ClientService.Instance.ServerService.SetUsername(PlayerName);
						NotifyPropertyChanged("DisableChangeName");

						UpdateChangeNameKPI();
					}
				}
			});
		}
	}
	/// <summary>
	/// Counts the rename under ChangeNameBySystem when RandomNameButton raised
	/// systemChangeNameFlag, and under ChangeNameByEdit otherwise. It then lowers the flag.
	/// </summary>
	private void UpdateChangeNameKPI()
	{
		if (systemChangeNameFlag)
		{
			ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ChangeNameBySystem, 1);
		}
		else
		{
			ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ChangeNameByEdit, 1);
		}
		if (systemChangeNameFlag)
		{
			systemChangeNameFlag = false;
		}
	}
	public string PlayerIcon
	{
		get
		{
			return playerIcon;
		}
		set
		{
			SetProperty(ref playerIcon, value);
		}
	}

	public bool ClickSettingButton
	{
		get
		{
			return clickSettingButton;
		}
		set
		{
			SetProperty(ref clickSettingButton, value);
		}
	}

    private BooleanEvent flyTrigger = new BooleanEvent();
	private ObservableList<FlagItemModel> flagItemList;
	private ObservableList<FlagItemModel> virtualHeadList;
	private ObservableList<GameSceneItemModel> gameSceneList;
	private Dictionary<string, GameSceneItemModel> gameSceneDic;
	private ICollectionView gameSceneListCollection;
    private bool openFlagWindow;

    private FlagItemModel currentFlagModel;
	PowerUpType selectedPowerUp;
	public PowerUpType SelectedPowerUp
	{
		get { return selectedPowerUp; }
		set { SetProperty(ref selectedPowerUp, value); }
	}

	private GameType startGameType;
	private int choosePowerUpTimes;

	private bool haveSigned = false;
	public bool HaveSigned
	{
		get { return haveSigned; }
		set { SetProperty(ref haveSigned, value); }
	}

	public bool ClaimedAllReward
	{
		get { return SignInViewModel.Instance.ClaimedAllReward; }
	}

    public ICommand UnEquipPowerUp { get; set; }
	public ICommand ScaleUpPowerUp { get; set; }
    public ICommand SpeedUpPowerUp { get; set; }
	public ICommand StartGame { get; set; }
	public ICommand ExitChoosePowerUp { get; set; }
	public ICommand CantChangeNameHint { get; set; }
	public ICommand OpenGachaBoxCommand { get; set; }
	public ICommand OpenAchivmentCommand { get; set; }
	public ICommand OpenDailyMissionCommand { get; set; }

	private bool powerUpAdHide = false;
	/// <summary>
	/// Starts at -1 so the first real scene index assigned always counts as a change.
	/// </summary>
	private int selectedIndex = -1;
	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			// Only a changed value selects the scene whose Index matches. If none matches,
			// currentGameScene stays as it was, but SelectingIndex still follows.
			if (SetProperty(ref selectedIndex, value))
			{
				foreach (var data in gameSceneList)
				{
					if (data.Index == value)
					{
						OnSelectedScene(data);
						break;
					}
				}
				SelectingIndex = SelectedIndex;
			}

		}
	}
	private int selectingIndex;
	public int SelectingIndex
	{
		get
		{
			return selectingIndex;
		}
		set
		{
			SetProperty(ref selectingIndex, value);
		}
	}

	public bool GachaBoxAdAvailable
	{
		get { return GachaBoxViewModel.Instance.GachaBoxAdAvailable(); }
	}

	/// <summary>
	/// Length in seconds of the AdProgress bar. Update computes 1 - timer / maxTime, so 120 seconds
	/// into the cooldown the bar reads 0.6.
	/// </summary>
	private float maxTime = 300f;
	private float timer;

	private string currentFlagIcon;
	private bool currentIsHeadFlag;


	private GameSceneItemModel currentGameScene;

	/// <summary>
	/// Raised by RandomNameButton before it sets PlayerName and lowered only by
	/// UpdateChangeNameKPI, so it stays raised if the rename ad does not finish.
	/// </summary>
	private bool systemChangeNameFlag = false;

	private static MainMenuViewModel instance;
	/// <summary>
	/// Falls back to FindObjectOfType when the cached reference is unset or points to a destroyed
	/// object, which Unity's bool conversion reports as false. It logs and returns null if no such
	/// object exists.
	/// </summary>
	public static MainMenuViewModel Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(MainMenuViewModel)) as MainMenuViewModel;
				if (!instance)
				{
					Debug.Log("Can not find MainMenuViewModel instance");
				}
			}
			return instance;
		}
	}
	/// <summary>
	/// Caches this object early; OnDisable clears the cache, so later reads of Instance search the
	/// scene again.
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	private WBServiceProvider wbProvider;
	/// <summary>
	/// Order matters here. The flag lists are created before VerifyVirtualData may lead to filling
	/// them, and the scenes, ad state and player data are loaded before BindingManager registers
	/// this source.
	/// </summary>
	void Start()
	{

		wbProvider = Gravity.Platform.Android.WBServiceProvider.Instance;
		CollectWayManager.Instance.RegisterWay(this);
		flagItemList = new ObservableList<FlagItemModel>();
		virtualHeadList = new ObservableList<FlagItemModel>();
		// When the stored head indexes are rejected, loading waits for the server's random heads,
		// and Instance_ReplyRandomVirtualHeadEvent builds both lists instead.
		if (VerifyVirtualData())
		{
			LoadFlagData(PlayerCharacter.Instance.PlayerMsg.VirtualHeadIcons.headIconsIndex);
		}
		LoadMainMenuADRewardData();
		LoadGameSceneData();
		LoadPlayerData();
		EnterAvatarPanel = new RelayCommand(() =>
		{
			ScreenManagerEx.Instance.PushState("SkinMenu");
		});

		// VerifySceneValid is the can-execute check, so the three game commands need an unlocked
		// scene to be selected.
		EnterGame = new RelayCommand(() =>
		{
			SelectGameType(GameType.NomalGame);
		}, VerifySceneValid);
		EnterSoloGame = new RelayCommand(() =>
		{
			SelectGameType(GameType.SoloGame);
		}, VerifySceneValid);
		EnterBattleGame = new RelayCommand(() =>
		{
			SelectGameType(GameType.BattleGame);
		}, VerifySceneValid);

		EnterAssetsPanel = new RelayCommand(() =>
		{
			ScreenManagerEx.Instance.PushState("GameAssetsMenu");
		});
		OnClickSetting = new RelayCommand(OnClikSettingButton);
		OnCloseSetting = new RelayCommand(OnCloseSettingButton);
		OnClickElse = new RelayCommand(OnCloseSettingButton);
		// The flag must be raised before PlayerName is assigned, since the setter's ad callback
		// reads it through UpdateChangeNameKPI.
		RandomNameButton = new RelayCommand(() =>
		{
			systemChangeNameFlag = true;
			PlayerName = PlayerCharacter.Instance.GetRandomName();
		}, CanChangeName);
		ViewAd = new RelayCommand(ViewRewardAd);

		EnterFlagPanel = new RelayCommand(OnOpenFlags);

		OpenSignInMessageBox = new RelayCommand(OpenSignInMenu);

		UnEquipPowerUp = new RelayCommand(() =>
		{
			ChoosePowerUp(PowerUpType.Nomal);
		});
		ScaleUpPowerUp = new RelayCommand(() =>
		{
			ChoosePowerUp(PowerUpType.ScaleUp);
		});
		SpeedUpPowerUp = new RelayCommand(() =>
		{
			ChoosePowerUp(PowerUpType.SpeedUp);
		});
		StartGame = new RelayCommand(FindVirtualPlayer);
		ExitChoosePowerUp = new RelayCommand(() =>
		{
			MessageBoxManager.Instance.CloseCurrentMessagebox(true);
		});
		CantChangeNameHint = new RelayCommand(() =>
		{
			ToastViewModel.Instance.ShowText("改名失败");
			NotifyPropertyChanged("DisableChangeName");
		});
		OpenGachaBoxCommand = new RelayCommand(() =>
		{
			GachaBoxViewModel.Instance.TestEnterMessageBox();
		});

		OpenAchivmentCommand = new RelayCommand(() =>
		 {
			 AchivementViewModel.Instance.TestEnterMessageBox();
		 });

		OpenDailyMissionCommand = new RelayCommand(() =>
		{
			DailyMissionViewModel.Instance.TestEnterMessageBox();
		});
		
		// SignIn() is called twice. The sign-in menu opens on its own only if the daily panel flag
		// is unset and SignIn() returns true. HaveSigned becomes true whenever SignIn() returns
		// false.
		if (!PlayerCharacter.Instance.PlayerMsg.DailyFirstCloseTermlyPanel)
		{
			if (SignInViewModel.Instance.SignIn())
			{
				OpenSignInMenu();
			}
		}

		if (!SignInViewModel.Instance.SignIn())
		{
			HaveSigned = true;
		}

		BindingManager.Instance.AddSource(this, BindName);

		var serviceProvider = ServiceProviderManager.Instance;
		if (serviceProvider != null)
		{
			serviceProvider.OnGameExitComplete += OnGameExitComplete;
		}
		BagManager.Instance.UnlockItemDictionary.CollectionChanged += UnlockItemDictionary_CollectionChanged;
		ClientService.Instance.ReplyClaimNormalRewardEvent += Instance_ReplyClaimNormalRewardEvent;
		OpenBanner();

		// Ties the banner to the MainMenu screen state, opening it on entry and closing it on
		// exit.
		ScreenManagerEx.Instance.RegisterStateEvent("MainMenu", () => { OpenBanner(); }, () =>
		{
			CloseBanner();
		});
	} 
	void OnDisable()
	{
		instance = null;
	}

	private bool CanChangeName()
	{
		return true;
	}


	/// <summary>
	/// Each frame this refreshes the reward-ad state, handles Escape and advances the cooldown bar.
	/// While a rank reward record with a non-zero currency reward exists, it also animates the
	/// experience bar.
	/// </summary>
	void Update()
	{
		VerifyAdReward();

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!pressEscapeKey)
			{
				// Escape is ignored while the virtual-head controller is in its own state.
				if (!VirtualHeadController.Instance.InVirtualHeadControllerState)
						GameExit();
			}
		}

		if (currentAdState == AdState.CountDown)
		{
			// Unscaled time keeps the bar moving when Time.timeScale is changed.
			timer += Time.unscaledDeltaTime;
			AdProgress = Mathf.Max(1f - timer / maxTime, 0);
		}


		if (RewardGetter.Instance.rankInfoRecord == null)
			return;
		if (RewardGetter.Instance.rankInfoRecord.rankCurrencyReward == 0)
			return;
		ExpAscendEffect();
	}


	/// <summary>
	/// Undoes the registrations made in Start, so the singletons stop calling back into a destroyed
	/// object.
	/// </summary>
	void OnDestroy()
	{
		CollectWayManager.Instance.UnRegisterWay(this);
		ClientService.Instance.ReplyClaimNormalRewardEvent -= Instance_ReplyClaimNormalRewardEvent;

		BagManager.Instance.UnlockItemDictionary.CollectionChanged -= UnlockItemDictionary_CollectionChanged;
		var serviceProvider = ServiceProviderManager.Instance;
		if (serviceProvider != null)
		{
			serviceProvider.OnGameExitComplete -= OnGameExitComplete;
		}
		BindingManager.Instance.RemoveSource(this);
	}
	/// <summary>
	/// Runs every frame. Outside Valid and None (an ad or its claim under way) it recomputes the
	/// state from the time since the last reward.
	/// The cooldown is 5 minutes: with LastRewardTime 3 minutes ago the state is CountDown, and at
	/// 5 minutes or more it is Valid or Invalid, depending on whether a rewarded video can be
	/// shown.
	/// </summary>
	private void VerifyAdReward()
	{
		if (CurrentAdState != AdState.Valid && CurrentAdState != AdState.None)
		{
			rewardGotSpan = new TimeSpan(0, Config.NormalRewardSpan, 0);
			var timeSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastRewardTime;
			if (timeSpan >= rewardGotSpan)
			{
				AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
				if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
				{
					CurrentAdState = AdState.Invalid;
					return;
				}
				CurrentAdState = AdState.Valid;
			}
			else
			{
				CurrentAdState = AdState.CountDown;
			}
		}
		// Also refreshes the termly avatar state every frame until it becomes claimable.
		if (!TermlyAvatarViewModel.Instance.CanClaimTermlyAvatar)
		{
			TermlyAvatarViewModel.Instance.RefreshCanCaimTermlyAvatarState();
		}
	}

	/// <summary>
	/// Closes the power-up dialog, if any, before opening the search box. StartGameAction runs as
	/// the callback once a virtual opponent is found; Solo starts at once.
	/// </summary>
	private void FindVirtualPlayer()
	{
		MessageBoxManager.Instance.CloseCurrentMessagebox(true);
		if (startGameType == GameType.SoloGame)
		{
			StartGameAction();
			return;
		}
		MessageBoxManager.Instance.Open("VirtualFindMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs);
		VirtualFindPlayerViewModel.Instance.FindVirtualPlayer(startGameType, StartGameAction);
	}
	/// <summary>
	/// Returns early if no scene is selected. Otherwise it loads two scenes, the mode scene and the
	/// selected scene's SceneName, for example "City" plus that name for a normal game. For a game
	/// type outside the three cases no scene loads, but the banner, power-up, global info and
	/// server start still run.
	/// </summary>
	private void StartGameAction()
	{
		if (currentGameScene == null)
			return;
		string sceneName = currentGameScene.NestData.SceneName;
		switch (startGameType)
		{
			case GameType.NomalGame:
				{
					LevelLoaderManager.LoadScene(new string[] { "City", sceneName });
					AnalyticsManager.Instance.SendEvent("StartGame");
					break;
				}
			case GameType.BattleGame:
				{
					LevelLoaderManager.LoadScene(new string[] { "BattleRoyale", sceneName });
					AnalyticsManager.Instance.SendEvent("StartBattleRoyale");
					break;
				}
			case GameType.SoloGame:
				{
					LevelLoaderManager.LoadScene(new string[] { "SoloMode", sceneName });
					AnalyticsManager.Instance.SendEvent("StartSoloGame");
					break;
				}
			default: break;
		}
		CloseBanner();
		PlayerPowerUpController.Instance.AddPowerUp(SelectedPowerUp);
		GlobalInfoManager.Instance.CurrentGameSceneType = currentGameScene.NestData.SceneType;
		GlobalInfoManager.Instance.CurrentSceneAssets = sceneName;
		AnalyticsManager.Instance.SendEvent(sceneName);
		ClientService.Instance.ServerService.SatrtGame(currentGameScene.NestData.ItemID);
	}
	/// <summary>
	/// Picking the current power-up again does nothing. Until one rewarded ad has finished, each
	/// change needs an ad, and nothing happens if none is available. After a finished ad
	/// PowerUpAdHide stays set and later changes are free.
	/// </summary>
	private void ChoosePowerUp(PowerUpType type)
	{
		if (SelectedPowerUp == type)
			return;
		if (PowerUpAdHide)
		{
			SelectedPowerUp = type;
			return;
		}
		AdvertisementItem adsData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.StartGemePowerUp);
		if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adsData.AdSceneID))
			return;
		AdvertisementManager.Instance.Show(adsData.AdSceneID, adsData.ItemAdsType, (result) =>
		{
			if (result == AdsResult.Finished)
			{
				PowerUpAdHide = true;
				SelectedPowerUp = type;
				AnalyticsManager.Instance.SendEvent("StartGemePowerUpAD");
				ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
			}
		});
	}
	private bool VerifyPowerUpAdAvalible()
	{
		AdvertisementItem adsData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.StartGemePowerUp);
		if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adsData.AdSceneID))
			return false;
		return true;
	}
	/// <summary>
	/// Resets the power-up to Nomal. It opens the power-up dialog only when a power-up ad could be
	/// shown, and otherwise goes straight to the opponent search.
	/// </summary>
	private void SelectGameType(GameType type)
	{
		startGameType = type;
		SelectedPowerUp = PowerUpType.Nomal;
		if (VerifyPowerUpAdAvalible())
		{
			MessageBoxManager.Instance.Open("SelectPowerUpMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs);
		}
		else
		{
			FindVirtualPlayer();
		}
	}
	private bool VerifySceneValid()
	{
		return currentGameScene != null && currentGameScene.IsUnlock;
	}
	/// <summary>
	/// Only leaves Invalid: it checks rewarded-video availability again and moves to Valid when a
	/// video is ready.
	/// </summary>
	private void CheckAdState()
	{
		if (currentAdState != AdState.Invalid)
			return;

		AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
		if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
		{
			CurrentAdState = AdState.Invalid;
			return;
		}
		CurrentAdState = AdState.Valid;
	}
	/// <summary>
	/// Builds the flag list, then the head-icon list. It then reselects the stored flag, falling
	/// back to the first entry of flags when none is stored. This needs flags to be non-empty.
	/// </summary>
	private void LoadFlagData(List<int> container)
	{
		for (int i = 0; i < flags.Length; i++)
		{
			var model = new FlagItemModel();
			model.IconName = flags[i];
			model.Selected = false;
			model.IsHeadIcon = false;
			// model is declared inside the loop, so each command captures its own item.
			model.SelectCommand = new RelayCommand(() => { OnSelectedFlag(model); });
			flagItemList.Add(model);
		}

		LoadVirtualData(container);
		

		string currentFlagName = PlayerCharacter.Instance.PlayerMsg.FlagName;
		if (string.IsNullOrEmpty(currentFlagName))
		{
			currentFlagName = flags[0];
		}

		// The flag list is searched before the head-icon list. A match in either is selected,
		// which also sends ChangePlayerFlag to the server during loading.
		foreach (var model in flagItemList)
		{
			if (model.IconName == currentFlagName)
			{
				OnSelectedFlag(model);
				return;
			}
		}
		foreach (var model in virtualHeadList)
		{
			if (model.IconName == currentFlagName)
			{
				OnSelectedFlag(model);
				break;
			}
		}

	}



	/// <summary>
	/// Rejects the stored head indexes if any is above 199 or their count differs from
	/// Config.VirtualHeadCount. Either case sends one RandomVirtualHead request, subscribes to its
	/// reply and returns false, so Start skips LoadFlagData. For example, three indexes when four
	/// are expected fail the count check.
	/// </summary>
	private bool VerifyVirtualData()
	{
		bool havaInvaildIndex = false;
		var headIndexContainer = PlayerCharacter.Instance.PlayerMsg.VirtualHeadIcons.headIconsIndex;
		foreach (var index in headIndexContainer)
		{
			if (index > 199)
			{
				ClientService.Instance.ServerService.RandomVirtualHead();
				havaInvaildIndex = true;
				// Stopping at the first bad index, together with the guard below, keeps the
				// request to a single one.
				break;
			}
		}
		if (!havaInvaildIndex && headIndexContainer.Count != Config.VirtualHeadCount)
		{
			ClientService.Instance.ServerService.RandomVirtualHead();
			havaInvaildIndex = true;
		}
		if (havaInvaildIndex)
		{
			ClientService.Instance.ReplyRandomVirtualHeadEvent += Instance_ReplyRandomVirtualHeadEvent;
			return false;
		}
		return true;
	}

	private void LoadVirtualData(List<int> container)
	{
		for (int i = 0; i < container.Count; i++)
		{
			var index = container[i];

			// Each stored index becomes a head-icon item named by the sprite that
			// VirtualHeadController maps it to.
			var sprite = VirtualHeadController.Instance.GetSpriteNameByIndex(index);
			var model = new FlagItemModel();
			model.IconName = sprite;
			model.Selected = false;
			model.IsHeadIcon = true;
			model.SelectCommand = new RelayCommand(() => { OnSelectedFlag(model); });
			virtualHeadList.Add(model);
		}
	}

	/// <summary>
	/// Sets the ad state once at start. During the cooldown it also shows the remaining time, seeds
	/// timer with the elapsed seconds so AdProgress starts partway, and starts DoTimeTick.
	/// </summary>
	private void LoadMainMenuADRewardData()
	{
		rewardGotSpan = new TimeSpan(0, Config.NormalRewardSpan, 0);
		var timeSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastRewardTime;
		if (timeSpan >= rewardGotSpan)
		{
			AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
			if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
			{
				CurrentAdState = AdState.Invalid;
				return;
			}
			CurrentAdState = AdState.Valid;
		}
		else
		{
			CurrentAdState = AdState.CountDown;
			var restTimeSpan = rewardGotSpan - timeSpan;
			// Only the Minutes and Seconds parts are shown: 3 minutes 7 seconds left reads
			// "03:07".
			AdRemainTime = string.Format("{0:00}:{1:00}", restTimeSpan.Minutes, restTimeSpan.Seconds);
			timer = (float)timeSpan.TotalSeconds;
			timeTickTask = StartCoroutine(DoTimeTick());
		}

	}
	private void OpenSignInMenu()
	{
		MessageBoxManager.Instance.Open("SignInMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
	}
	private void OnOpenFlags()
    {
        if (OpenFlagWindow)
        {
            OpenFlagWindow = false;
        }
        else
        {
            OpenFlagWindow = true;
        }
    }

	/// <summary>
	/// Keeps one item marked selected across both lists by clearing the previous one. Every
	/// selection is reported to the server and to analytics.
	/// </summary>
	private void OnSelectedFlag(FlagItemModel model)
	{

		CurrentFlagIcon = model.IconName;
		CurrentIsHeadFlag = model.IsHeadIcon;

		ClientService.Instance.ServerService.ChangePlayerFlag(model.IconName);

		if (currentFlagModel != null)
		{
			currentFlagModel.Selected = false;
		}
		currentFlagModel = model;
		model.Selected = true;
		AnalyticsManager.Instance.SendEvent("ChangeFlag");
	}

	/// <summary>
	/// Waits in real time, so it keeps ticking when Time.timeScale changes. Each second it
	/// refreshes AdRemainTime while the cooldown runs. Once the cooldown has passed, it stops
	/// itself and updates the state.
	/// </summary>
	private IEnumerator DoTimeTick()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(1f);
			var timeSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastRewardTime;
			if (timeSpan >= rewardGotSpan)
			{
				StopCoroutine(timeTickTask);
				AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
				if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
				{
					CurrentAdState = AdState.Invalid;
					yield return null;
				}
				CurrentAdState = AdState.Valid;
			}
			else
			{
				CurrentAdState = AdState.CountDown;
				var restTimeSpan = rewardGotSpan - timeSpan;
				AdRemainTime = string.Format("{0:00}:{1:00}", restTimeSpan.Minutes, restTimeSpan.Seconds);
			}
		}
	}


	/// <summary>
	/// Only Add events matter. Each new unlock whose key names a scene updates that scene's model
	/// and sends an UnlockScene analytics event. A key with no scene ends the handler, so items
	/// after it in the same event are not handled.
	/// </summary>
	private void UnlockItemDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
	{
		if (arg.Action == NotifyCollectionChangedAction.Add)
		{
			foreach (var newItem in arg.NewItems)
			{
				var pair = (KeyValuePair<string, UnlockItem>)newItem;

				if (!gameSceneDic.ContainsKey(pair.Key))
					return;
				gameSceneDic[pair.Key].UpdateMessage(pair.Value);

				UnlockScene newScene = new UnlockScene();
				newScene.SceneID = pair.Key;
				AnalyticsManager.Instance.SendEvent(newScene);
			}
		}
	}

	/// <summary>
	/// Unsubscribes first, so this one-shot reply loads the lists only once, then builds them from
	/// the server's indexes.
	/// </summary>
	private void Instance_ReplyRandomVirtualHeadEvent(InventoryResult result, VirtualHeadData message)
	{
		ClientService.Instance.ReplyRandomVirtualHeadEvent -= Instance_ReplyRandomVirtualHeadEvent;

		LoadFlagData(message.headIconsIndex);
	}
	/// <summary>
	/// On success the cooldown restarts from zero. Any running tick coroutine is stopped before a
	/// new one starts, so two never run at once. The bar resets to full and the label shows "05:00"
	/// until the first tick. On failure the state becomes Invalid.
	/// </summary>
	private void Instance_ReplyClaimNormalRewardEvent(int count, InventoryResult resiult)
	{
		if (resiult == InventoryResult.Success)
		{
			CurrentAdState = AdState.CountDown;
			if (timeTickTask != null)
			{
				StopCoroutine(timeTickTask);
				timeTickTask = null;
			}
			timeTickTask = StartCoroutine(DoTimeTick());

			timer = 0;
			AdRemainTime = "05:00";
		}
		else
		{
			CurrentAdState = AdState.Invalid;
		}
	}

	/// <summary>
	/// Only acts in Valid. The state drops to None before the ad is shown, so a second tap cannot
	/// start another ad, and stays None until the claim's reply. An ad that does not finish, or a
	/// refused claim, sets Invalid, so VerifyAdReward rebuilds the state from LastRewardTime on the
	/// next frame.
	/// </summary>
	private void ViewRewardAd()
	{
		if (currentAdState != AdState.Valid)
			return;
		AdvertisementItem adsData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
		if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adsData.AdSceneID))
			return;
		timer = 0;
		CurrentAdState = AdState.None;
		// FlyTrigger is invoked with true before the claim is sent; CountDown begins only when the
		// server's reply arrives.
		AdvertisementManager.Instance.Show(adsData.AdSceneID, adsData.ItemAdsType, (result) =>
		{
			if (result == AdsResult.Finished)
			{
				AnalyticsManager.Instance.SendEvent("MainMenuRewardAD");
				FlyTrigger.Invoke(true);
				ClientService.Instance.ServerService.ClaimNormalReward(viewAdReward);
				ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
			}
			else
			{
				CurrentAdState = AdState.Invalid;
			}
		});
	}
	/// <summary>
	/// Builds one model per scene entry and keys it in gameSceneDic by the same key the unlock
	/// dictionary uses, so unlock events can find it. A scene with no unlock record gets the
	/// default UnlockItem from TryGetValue. Only KPI-unlocked scenes get mission data.
	/// </summary>
	private void LoadGameSceneData()
	{
		gameSceneList = new ObservableList<GameSceneItemModel>();
		gameSceneDic = new Dictionary<string, GameSceneItemModel>();

		foreach (var data in GameDataSet.Instance.gameSceneDataDictionary)
		{
			BagManager.Instance.UnlockItemDictionary.TryGetValue(data.Key, out UnlockItem unlockItem);

			var missionId = -1;
			switch (data.Value.UnlockType)
			{
				case UnlockType.KPI:
					{
						missionId = GameDataSet.Instance.GetKPIUnlockData(data.Value.UnlockItemID).MissionID;
						break;
					}
				default: break;
			}

			UnlockMissionData missionData = null;
			if (missionId != -1)
			{
				missionData = GameDataSet.Instance.GetMissionData(missionId);
			}
			var newData = new GameSceneItemModel(data.Value, unlockItem, missionData);
			newData.SelectCommand = new RelayCommand(() => { OnSelectedScene(newData); });
			gameSceneList.Add(newData);
			gameSceneDic.Add(data.Key, newData);
		}

	}
	/// <summary>
	/// Walks the level table in its enumeration order, which must be ascending level order,
	/// subtracting each level's Experience until the remainder is below the next requirement. With
	/// keys 1 to 3, requirements 100, 200, 300 and 250 total exp, 250 - 100 leaves 150, which is
	/// below 200. So figureLevel is 2 and the bar reads 0.75. If exp passes every level,
	/// figureLevel is the last key.
	/// </summary>
	private void LoadPlayerData()
	{
		isLastTimeAscendExp = false;
		float nextLevelExp = 0;
		var levelTable = GameDataSet.Instance.playerLevelDataDictionary;
		float currentLevelExp = PlayerCharacter.Instance.TotalExp;
		int figureLevel = 0;

		foreach (var lv in levelTable)
		{
			var lvExp = lv.Value.Experience;
			figureLevel = lv.Key;
			if (currentLevelExp < lvExp)
			{
				nextLevelExp = lvExp;
				break;
			}
			currentLevelExp -= lv.Value.Experience;
		}

		PlayerRankInfoRecord rankInfoRecord = RewardGetter.Instance.rankInfoRecord;
		if (rankInfoRecord == null)
		{
			// If the total exp passes every level, nextLevelExp stays 0: the bar is full.
			ExpProgress = nextLevelExp > 0 ? currentLevelExp / nextLevelExp : 1f;
		}
		else
		{
			// When a rank reward record exists, the bar starts lowered by the reward's share of
			// the level, and aimAscend holds the target. Update then animates it through
			// ExpAscendEffect. For example, 0.6 current progress and a reward worth 0.2 start at
			// 0.4 and aim at 0.6.
			ParticleController.Instance.PlayGoldFx();
			ExpProgress = PlayerCharacter.Instance.PlayerMsg.CurrentLevelExp / PlayerCharacter.Instance.NextLevelExp;
			aimAscend = RewardGetter.Instance.rankInfoRecord.rankExpReward / PlayerCharacter.Instance.NextLevelExp;
			var targetProgress = ExpProgress;
			ExpProgress = ExpProgress - aimAscend;
			aimAscend = targetProgress;
		}
		UpdatePlayerIcon(figureLevel);

		// Without a stored name, a random one is used and sent to the server directly, without the
		// ad that the PlayerName setter requires.
		if (PlayerCharacter.Instance.PlayerName != null)
		{
			playerName = PlayerCharacter.Instance.PlayerName;
		}
		else
		{
			playerName = PlayerCharacter.Instance.GetRandomName();
			ClientService.Instance.ServerService.SetUsername(playerName);
		}
	}
	/// <summary>
	/// Three levels share one icon, and the remainder sets the stars. Level 5 gives 5 % 3 = 2,
	/// TwoStar, and tier (5 - 1) / 3 = 1, ICON_dengji_02; level 6 gives ThreeStar with the same
	/// icon. Levels above 15 give a tier with no case, leaving the icon unchanged. Level 0 gives
	/// ThreeStar with tier 0.
	/// </summary>
	private void UpdatePlayerIcon(int figureLevel)
	{
		var stars = figureLevel % 3;
		var iconTier = (figureLevel - 1) / 3;
		switch (stars)
		{
			case 0:
				{
					CurrentLevelState = LevelState.ThreeStar;
					break;
				}
			case 1:
				{
					CurrentLevelState = LevelState.OneStar;
					break;
				}
			case 2:
				{
					CurrentLevelState = LevelState.TwoStar;
					break;
				}
		}
		switch (iconTier)
		{
			case 0:
				{
					PlayerIcon = "ICON_dengji_01";
					break;
				}
			case 1:
				{
					PlayerIcon = "ICON_dengji_02";
					break;
				}
			case 2:
				{
					PlayerIcon = "ICON_dengji_03";
					break;
				}
			case 3:
				{
					PlayerIcon = "ICON_dengji_04";
					break;
				}
			case 4:
				{
					PlayerIcon = "ICON_dengji_05";
					break;
				}
		}
	}
	/// <summary>
	/// Keeps one scene marked IsSelect; it does not change SelectedIndex.
	/// </summary>
	private void OnSelectedScene(GameSceneItemModel model)
	{
		if (currentGameScene != null)
		{
			currentGameScene.IsSelect = false;
		}
		currentGameScene = model;
		currentGameScene.IsSelect = true;
	}
	private void OnClikSettingButton()
	{
		ScreenManagerEx.Instance.OpenPanel("SettingMessageBox");
	}
	private void OnCloseSettingButton()
	{
		ScreenManagerEx.Instance.ClosePanel("SettingMessageBox");
	}


	private void SetGameAssetsCollectionView(ICollectionView value)
	{
	}
	/// <summary>
	/// Runs once per reward record. The bar eases toward aimAscend at four times the frame time.
	/// Within 0.01 of the target it plays the effect, marks itself done and clears the record, so
	/// Update stops calling it.
	/// </summary>
	private void ExpAscendEffect()
	{
		if (isLastTimeAscendExp)
			return;

		var aim = PlayerCharacter.Instance.NextLevelExp;
		if (aimAscend - ExpProgress < 0.01f)
		{
			ParticleController.Instance.PlayExpFx();
			isLastTimeAscendExp = true;
			RewardGetter.Instance.rankInfoRecord = null;
			return;
		}
		ExpProgress = Mathf.Lerp(ExpProgress, aimAscend, Time.deltaTime * 4f);
	}
	/// <summary>
	/// Opens the exit ad and asks the service provider to exit, then shows a confirmation dialog.
	/// Yes quits; any other answer closes the dialog and lets Escape work again.
	/// </summary>
	private void GameExit()
	{
		OpenExitGameAd();
		ServiceProviderManager.Instance.ExitGame();
		pressEscapeKey = true;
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
				pressEscapeKey = false;
			}
		};

		MessageBoxManager.Instance.Open("ExitMessagebox", args);
	}
	/// <summary>
	/// Quits when the provider reports an exit; otherwise Escape works again.
	/// </summary>
	private void OnGameExitComplete(bool isExit)
	{
		if (isExit)
		{
			Application.Quit();
		}
		pressEscapeKey = false;
	}

	/// <summary>
	/// ContextMenu lets this dialog be opened from the component's inspector menu in the editor.
	/// Unlike GameExit, it shows no ad, makes no provider call and leaves Escape enabled.
	/// </summary>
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
			}
		};

		MessageBoxManager.Instance.Open("ExitMessagebox", args);
	}

	/// <summary>
	/// Clears Sort and Filter on any previous view before taking the new one; null only detaches.
	/// It then picks the starting scene by walking gameSceneList in load order, not the view's
	/// sorted order. That is the first unlocked scene when no CurrentSceneId is stored, and
	/// otherwise the scene with that ItemID.
	/// </summary>
	private void SetgameSceneListCollectionView(ICollectionView value)
	{
		if (gameSceneListCollection != null)
		{
			gameSceneListCollection.Filter = null;
			gameSceneListCollection.Sort = null;
		}
		gameSceneListCollection = value;
		if (gameSceneListCollection == null)
			return;

		gameSceneListCollection.Sort = GameSceneSort;
		gameSceneListCollection.Filter = GameSceneFilter;
		gameSceneListCollection.Refresh();
		foreach (var data in gameSceneList)
		{
			var currentId = PlayerCharacter.Instance.PlayerMsg.CurrentSceneId;
			if (string.IsNullOrEmpty(currentId))
			{
				if (data.IsUnlock)
				{
					SelectedIndex = data.Index;
					break;
				}
			}
			else if (data.NestData.ItemID == currentId)
			{
				SelectedIndex = data.Index;
			}
		}
	}
	/// <summary>
	/// Orders by NestData.Sort ascending, then Natural unlock type before others, then unlocked
	/// before locked. For two scenes with equal Sort, both Natural, the unlocked one comes first.
	/// </summary>
	private int GameSceneSort(object left, object right)
	{
		var leftModel = left as GameSceneItemModel;
		var rightModel = right as GameSceneItemModel;

		if (leftModel.NestData.Sort < rightModel.NestData.Sort)
		{
			return -1;
		}
		if (leftModel.NestData.Sort > rightModel.NestData.Sort)
		{
			return 1;
		}

		if (leftModel.UnlockType == UnlockType.Natural && rightModel.UnlockType != UnlockType.Natural)
		{
			return -1;
		}
		else if (leftModel.UnlockType != UnlockType.Natural && rightModel.UnlockType == UnlockType.Natural)
		{
			return 1;
		}

		if (leftModel.IsUnlock && !rightModel.IsUnlock)
		{
			return -1;
		}
		else if (!leftModel.IsUnlock && rightModel.IsUnlock)
		{
			return 1;
		}

		return 0;
	}
	private bool GameSceneFilter(object obj)
	{
		return true;
	}
	public string ViewModelName
	{
		get { return BindName; }
	}

	/// <summary>
	/// With no usable scene, it takes the last unlocked scene in gameSceneList, since the loop does
	/// not break, and assigns it without the IsSelect flags. If no scene is unlocked, the previous
	/// value stays and StartGameAction may return early.
	/// </summary>
	void ICollectStartGame.StartGame(GameType gameType)
	{
		if (currentGameScene == null || !currentGameScene.IsUnlock)
		{
			foreach (var data in gameSceneList)
			{
				if (data.IsUnlock)
				{
					currentGameScene = data;
				}
			}
		}
		SelectGameType(gameType);
	}
	private void OpenExitGameAd()
	{
		WBServiceProvider provider = WBServiceProvider.Instance;
		var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ExitGame);
		provider.OpenAds(adItem.AdSceneID);
	}
	public void OpenBanner()
	{
		if (bannerOpen)
		{
			return;
		}
		bannerOpen = true;
		var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
		wbProvider.OpenAds(adItem.AdSceneID);
	}

	public void CloseBanner()
	{
		if (!bannerOpen)
		{
			return;
		}
		bannerOpen = false;
		if (wbProvider != null)
		{
			var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
			wbProvider.CloseAds(adItem.AdSceneID);
		}
	}

    /// <summary>
    /// Ignores both arguments and pops the current screen state.
    /// </summary>
    public void OpenPanel(string panelName, string tableName)
    {
        ScreenManagerEx.Instance.PopState();
    }
}
