/*
 * Holds the match scoreboard and settlement state for data binding. Players are registered by name
 * into a dictionary and an observable list. Score updates refresh a sortable collection view: its
 * top entry drives the leader medal and its order gives the local player's rank. At match end
 * GetSettlementRank builds ranked reward rows and reports objectives, then GameSettlement sends
 * the server settlement, analytics and statistics. The double-reward command settles again as
 * doubled after a fully watched ad, and the server's settlement reply reveals the exit button.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Gravity.Platform.Android;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScoreViewModel : BindableMonoBehaviour
{
    private const string BindName = "ScoreViewModel";
    private BooleanEvent flyTrigger = new BooleanEvent();
    public BooleanEvent FlyTrigger
    { 
        get { return flyTrigger; }
        set { SetProperty(ref flyTrigger, value); }
    }

    public int playerRankCount;
    public int playersSettlementCount;

    /// <summary>
    /// Supplies the eat statistics and gulp counters read at settlement; it must be assigned before
    /// GetSettlementRank runs, or those reads throw.
    /// </summary>
    internal PlayerController player;
    public ICommand ExitGame { get; private set; }
    public ICommand DoubleReward { get; private set; }

    /// <summary>
    /// While true, DoubleRewardAction does nothing. It is set when no rewarded video is available
    /// at settlement and after a finished doubling ad, so a second press is ignored.
    /// </summary>
    private bool doubleRewardClaim;
    public bool DoubleRewardClaim
    { 
        get { return doubleRewardClaim; }
        set { SetProperty(ref doubleRewardClaim, value); }
    }

    private PlayerRewardModelWrapper playerModel;
    public PlayerRewardModelWrapper PlayerModel
    { 
        get { return playerModel; } 
        set { SetProperty(ref playerModel, value); }
    }
    public Dictionary<string, PlayerInfoModel> playersDictionary;

    private ObservableList<PlayerInfoModel> playersItemList;
    public ObservableList<PlayerInfoModel> PlayersItemList
    {
        get { return playersItemList; }
    }

    private ObservableList<PlayerRewardModel> playersRewardList;
    public ObservableList<PlayerRewardModel> PlayersRewardList
    {
        get { return playersRewardList; }
    }

    private static ScoreViewModel instance;
    public static ScoreViewModel Instance
    {
        get
        {
            // Lazy lookup: Awake normally fills this and OnDisable clears it, so a later read
            // searches the scene again. A missing object is only logged, and null is returned.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ScoreViewModel)) as ScoreViewModel;

                if (!instance)
                    Debug.Log("Can not find ScoreViewModel instance");
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // This is set on the field, so no change notification is raised before binding starts.
        playerLevel = 1;
        playersDictionary = new Dictionary<string, PlayerInfoModel>();

        playersItemList = new ObservableList<PlayerInfoModel>();
        playersRewardList = new ObservableList<PlayerRewardModel>();
    }

    void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        PlayerModel = new PlayerRewardModelWrapper(null);
        ExitGame = new RelayCommand(() => { SceneLoaderManager.LoadScene("MainMenu");}); 
        DoubleReward = new RelayCommand(DoubleRewardAction);

        // In Normal mode, entering the GameSettlementMenu state re-raises ShowSettleFX, which is
        // computed from PlayerRank and has no setter to notify on its own.
        if (LevelItemManager.Instance.LevelMode == LevelMode.Normal)
        {
            MessageBoxManager.Instance.RegisterStateEvent("GameSettlementMenu", () => { NotifyPropertyChanged("ShowSettleFX"); });
        }

        // Subscribed here and removed in OnDestroy; the handler only controls ShowExitButton.
        ClientService.Instance.ReplyGameOverSettlementEvent += Instance_ReplyGameOverSettlementEvent;      

        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        ClientService.Instance.ReplyGameOverSettlementEvent -= Instance_ReplyGameOverSettlementEvent;
        BindingManager.Instance.RemoveSource(this);
    }

    private void GameSettlement(LevelMode mode)
    {
        AdvertisementItem item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        // No rewarded video for the Revive ad slot means the doubling offer starts as already
        // claimed.
        DoubleRewardClaim = !AdvertisementManager.Instance.IsRewardVideoAvailable(item.AdSceneID);

        if (mode == LevelMode.Normal)
        {
            // Reports the undoubled settlement. The reward table is indexed by PlayerRank, so the
            // rank must be a key there; rank 2, for example, reads the second-place experience and
            // currency.
            ClientService.Instance.ServerService.GameOverSettlement(PlayerRank, false);
            int exp = GameDataSet.Instance.gameRewardDataDictionary[PlayerRank].ExperienceReward;
            int currency = GameDataSet.Instance.gameRewardDataDictionary[PlayerRank].CurrencyReward;
            RewardGetter.Instance.SetRankRewardInfo(PlayerRank, exp, currency);
        }

        // Analytics event name chosen by mode; Normal and any unlisted mode keep ExitGame.
        string key = "ExitGame";
        if (mode == LevelMode.BattleRoyale)
        {
            key = "ExitBattleRoyale";
        }
        else if (mode == LevelMode.Solo)
        {
            key = "SoloExitGame";
        }

        AnalyticsManager.Instance.SendEvent(key);

        // This is a reference to the player's own dictionary, so the two totals are added to it,
        // and Add throws if either key already exists.
        Dictionary<string, int> gameSatistic = player.eatTargets;
        gameSatistic.Add("TotalScore", playerScore);
        gameSatistic.Add("RankNumber", playerRank);

        Dictionary<string, string> gameEventParams = new Dictionary<string, string>();
        // Every value is converted to a string because the event payload maps strings to strings.
        foreach (var pair in gameSatistic)
        {
            gameEventParams.Add(pair.Key, pair.Value.ToString());
        }
        WBServiceProvider.Instance.SendEvent("PlayerStatistic", gameEventParams);
    }

    private void DoubleRewardAction()
    {
        if (doubleRewardClaim)
            return;

        AdvertisementItem adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, (result) =>
        {   
            // Only a fully watched ad doubles the reward; any other result leaves the flag false,
            // so the command can be tried again.
            if (result == AdsResult.Finished)
            {
                AnalyticsManager.Instance.SendEvent("DoubleRewardAD");
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
                ConfirmDoubleReward();
                DoubleRewardClaim = true;
            }
        });   
    }

    private void ConfirmDoubleReward()
    {
        // Fires the fly trigger first, then reports the settlement again with the doubled flag
        // set.
        FlyTrigger.Invoke(true);
        ClientService.Instance.ServerService.GameOverSettlement(PlayerRank, true);
    }

    private void Instance_ReplyGameOverSettlementEvent(SettlementResult result)
    {
        // Success, InvalidID and Faild each reveal the exit button, the latter two after a short
        // log; any other result leaves it unchanged.
        if (result == SettlementResult.Success)
        {
            ShowExitButton = true;
        }
        if (result == SettlementResult.InvalidID)
        {
            Debug.Log("id");
            ShowExitButton = true;
        }
        if (result == SettlementResult.Faild)
        {
            Debug.Log("f");
            ShowExitButton = true;
        }
    }

    public void AddBalckHoleInfo(string playerName, string headIcon, bool isFlagHead, int rank = 1, int score = 0, int level = 1, bool isPlayer = false)
    {
        // The display name is both the dictionary key and PlayerIndentifier, so names must be
        // unique within a match.
        PlayerInfoModel item = new PlayerInfoModel
        {
            PlayerName = playerName,
            HeadIcon = headIcon,
            IsFlagHead = isFlagHead,
            Score = score,
            RankNumber = rank,
            PlayerIndentifier = playerName,
            Level = level,
            IsPlayer = isPlayer
        };

        // A duplicate is logged and dropped, leaving the first entry and the view untouched.
        if (playersDictionary.ContainsKey(playerName))
        {
            Debug.LogErrorFormat("duplicate player name: {0}", playerName);
            return;
        }
        playersDictionary.Add(playerName, item);
        playersItemList.Add(item);

        RefreshCollectionView();
    }

    public void RemoveBalckHoleInfo(string playerName)
    {
        // Throws KeyNotFoundException for an unknown name, and the view and medal are not
        // refreshed here.
        playersItemList.Remove(playersDictionary[playerName]);
        playersDictionary.Remove(playerName);
    }

    public void UpdateBalckHoleInfo(string playerName, int score, int level)
    {
        PlayerInfoModel item;
 
        if (!playersDictionary.TryGetValue(playerName, out item))
        {
            return;
        }

        // score is a delta added to the running total, while level replaces the stored value; for
        // example, 120 plus 30 gives 150.
        item.Score += score;
        item.Level = level;

        // Refreshing first lets the view re-sort before Index is read for ranks.
        RefreshCollectionView();
        // This recomputes the local player's rank and score whichever player changed, and throws
        // if the local player is not registered.
        UpdatePlayerInfo();

        // For the local player the rank is written again from the same Index, and the level is
        // copied too.
        if (playerName == this.playerName)
        {
            PlayerScore = item.Score;
            PlayerRank = item.Index + 1;
            PlayerLevel = item.Level;
        }
    }

    public void SetPlayerInfo(string name, string headIcon, bool isFlagHead, int rank, int score = 0)
    {
        // Each assignment goes through SetProperty, so bound views are notified field by field.
        PlayerName = name;
        PlayerHeadIcon = headIcon;
        PlayerIsFlagHead = isFlagHead;
        PlayerRank = rank;
        PlayerScore = score;
    }

    public void ClearPlayerInfo()
    {
        // Flag-head and level keep their values, and rank 0 makes ShowSettleFX true.
        PlayerName = null;
        PlayerHeadIcon = null;
        PlayerRank = 0;
        PlayerScore = 0;
    }

    /// <summary>
    /// The rank is the player's place in the sorted view; throws if the player's own name is not
    /// registered.
    /// </summary>
    public void UpdatePlayerInfo()
    {
        // Index is zero-based, so the top entry gives rank 1.
        PlayerRank = playersDictionary[playerName].Index + 1;
        PlayerScore = playersDictionary[playerName].Score;
    }

    public int GetPlayerInfo()
    {
        return PlayerRank;
    }

    public void GetSettlementRank(LevelMode mode)
    {
      
        // Orders by score from high to low; the LINQ sort is stable, so tied players keep the
        // dictionary's enumeration order.
        var sortedEntries = from entry in playersDictionary orderby entry.Value.Score descending select entry;
        var sortedPlayers = sortedEntries.ToDictionary(o => o.Key, o => o.Value);

        // Ranks run 1, 2, 3 and onward in sorted order, so tied scores still get distinct ranks.
        int rank = 1;
        foreach (PlayerInfoModel item in sortedPlayers.Values)
        {
            string bg;
            // Background key: rank 1 gives NO1, ranks 2 and 3 give NO2-3, and lower ranks give
            // Else. Five players therefore yield NO1, NO2-3, NO2-3, Else, Else.
            switch (rank)
            {
                case 1:
                    bg = "NO1";
                    break;
                case 2:
                case 3:
                    bg = "NO2-3";
                    break;
                default:
                    bg = "Else";
                    break;
            }
            PlayerRewardModel model = new PlayerRewardModel
            {
                Score = item.Score,
                RankNumber = rank,
                PlayerName = item.PlayerName,
                RewardBg = bg,
                HeadIcon = item.HeadIcon,
                IsFlagHead = item.IsFlagHead
            };
            if (mode == LevelMode.Normal)
            {
                // Normal mode reads rewards by rank, so the reward table needs a key for every
                // rank up to the player count.
                model.ExpNumber = GameDataSet.Instance.gameRewardDataDictionary[rank].ExperienceReward;
                model.RewardNumber = GameDataSet.Instance.gameRewardDataDictionary[rank].CurrencyReward;
            }

            // Only ranks 1 to 3 go into the reward list, but the local player's row replaces
            // PlayerModel's source at any rank.
            if (rank <= 3)
            {
                PlayersRewardList.Add(model);
            }
            if (item.IsPlayer)
            {
                PlayerModel.ReplaceSource(model);
            }

            rank++;
        }

        // Uses the rank from the last score update and not the one counted above; the two can
        // differ when scores are tied.
        if (mode == LevelMode.Normal && playerRank >= 1 && playerRank <= 3)
        {
            GameMenuViewModel.Instance.ShowWinnerEffect();
        }
        if(mode == LevelMode.Normal)
        {
            // Called through the static Instance, which Awake set to this object.
            Instance.UpdateSettleObjectState(LevelMode.Normal, playerRank);
        }

        // GameSettlement reads PlayerRank, which the ranking loop above did not change.
        GameSettlement(mode);
    }
    public void UpdateSettleObjectState(LevelMode mode, int rank)
    {
        if (mode == LevelMode.Normal)
        {
            // Rank 1 is checked before last place, so in a one-player match rank 1 counts as a win
            // and never as last.
            if (rank == 1)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModNO1Number, 1);
            }
            else if (rank == playersItemList.Count)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeLastRank, 1);
            }

            // Score is reported on every Normal settlement, the gulp counters only when non-zero.
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeScore, PlayerScore);
            
            if(player.gulpBuildingCount!= 0)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.InGameClassicModeGulpBuilding, player.gulpBuildingCount);
            }
            if(player.gulpCarCount != 0)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.InGameClassicModeGulpCar, player.gulpCarCount);
            }
            if(player.gulpHumanCount != 0)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.InGameClassicModeGulpHuman, player.gulpHumanCount);
            }
            if(player.gulpEnemyCount != 0)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.InGameClassicModeGulpEnemy, player.gulpEnemyCount);
            }
            // Only combos above 1 count, and one is subtracted: a maximum of 3 reports 2, and a
            // maximum of 1 reports nothing.
            if(player.beGulpedComboMaxNumber > 1)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeBeGulpedCombo, player.beGulpedComboMaxNumber - 1);
            }
        }
        else if (mode == LevelMode.BattleRoyale)
        {
            if (rank == 1)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModNO1Number, 1);
            }
            else if (rank == playersItemList.Count)
            {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeLastRank, 1);
            }
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeScore, PlayerScore);

        }
        else 
        {
            // Any mode other than Normal and BattleRoyale, Solo included, reports only the score.
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.SoloModeScore, PlayerScore);
        }
    }
    #region UI operation

    private string playerName;
    public string PlayerName
    {
        get { return playerName; }
        set { SetProperty(ref playerName, value); }
    }

    private string playerHeadIcon;
    public string PlayerHeadIcon
    {
        get { return playerHeadIcon; }
        set { SetProperty(ref playerHeadIcon, value); }       
    }

    private bool playerIsFlagHead;
    public bool PlayerIsFlagHead
    {
        get { return playerIsFlagHead; }
        set { SetProperty(ref playerIsFlagHead, value); }
    }

    private int playerRank;
    public int PlayerRank
    {
        get { return playerRank; }
        set { SetProperty(ref playerRank, value); }
    }

    private int playerScore;
    public int PlayerScore
    {
        get { return playerScore; }
        set { SetProperty(ref playerScore, value); }
    }

    private int playerLevel;
    public int PlayerLevel
    {
        get { return playerLevel; }
        set { SetProperty(ref playerLevel, value); }
    }

    private bool showExitButton;
    public bool ShowExitButton
    {
        get { return showExitButton; }
        set { SetProperty(ref showExitButton, value); }
    }

    public bool ShowSettleFX
    {
        // Also true for rank 0; it is refreshed only by the GameSettlementMenu state event
        // registered in Start.
        get { return PlayerRank <= 3; }
    }

    /// <summary>
    /// Write-only: a bound view hands its collection view in, and the setter wires sorting and
    /// filtering to this model.
    /// </summary>
    public ICollectionView CollectionView { set { SetScoreCollectionView(value); } }

    private ICollectionView collectionView;

    private void SetScoreCollectionView(ICollectionView value)
    {
        // Detaches from the previous view before adopting the new one; null is accepted and simply
        // clears the view.
        if (collectionView != null)
        {
            collectionView.Sort = null;
            collectionView.Filter = null;
        }
        collectionView = value;
        if (collectionView != null)
        {
            collectionView.Sort = SortItem;
            collectionView.Filter = FilterItem;
        }

        // Runs even with no view set, so the medal update still happens.
        RefreshCollectionView();
    }

    private void RefreshCollectionView()
    {
        if (collectionView != null)
        {
            collectionView.Refresh();
        }

        LevelItemManager levelItemManager = LevelItemManager.Instance;
        foreach (var item in playersItemList)
        {
            // The first item whose Index is 0 gets the leader medal and the search stops there; if
            // none has Index 0, nothing is updated.
            if (item.Index == 0)
            {
                if (levelItemManager != null)
                {
                   levelItemManager.UpdateTopHoleMedal(item.PlayerIndentifier);
                }
                break;
            }
        }
    }

    private bool FilterItem(object obj)
    {
        // Every row passes, so all players are shown.
        return true;
    }

    private int SortItem(object left, object right)
    {
        var leftModel = left as PlayerInfoModel;
        var rightModel = right as PlayerInfoModel;
        // Descending by score: a left score of 10 against 20 returns 1, placing the left item
        // after the right, and equal scores return 0. Both arguments must be PlayerInfoModel, or
        // the as-casts yield null and the reads throw.
        if (leftModel.Score < rightModel.Score)
        {
            return 1;
        }
        else if (leftModel.Score > rightModel.Score)
        {
            return -1;
        }

        return 0;
    }
    #endregion
}
