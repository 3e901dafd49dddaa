/*
 * Drives the daily sign-in panel for data binding. Awake finds the highest configured reward day,
 * and Start loads the current seven-day block of reward models, creates the commands and
 * subscribes to server replies and bag changes. A plain claim goes straight to the server, while
 * the doubled claim first plays a rewarded ad. The server reply then plays the gold animation or
 * shows a gained-avatar box, and re-notifies every bound property and day model.
 */
using Gravity;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInViewModel : BindableMonoBehaviour, ICollectWayGoToPanel
{
    private const string BindName = "SignInViewModel";

    public float playAnimatorDelay = 0.5f;

    private ObservableList<DailyRewardItemModel> signInItemList;
    public ObservableList<DailyRewardItemModel> SignInItemList
    {
        get { return signInItemList; }
        set { SetProperty(ref signInItemList, value); }
    }

    private DailyRewardItemModel currentDayItem;
    /// <summary>
    /// Highest day key in the reward table, fixed in Awake; it is 0 when the table is empty, which
    /// makes sign-in unavailable.
    /// </summary>
    private int maxDay;

    public bool CanGetAward
    {
        get { return SignIn(); }
    }
    public bool DoubleRewardClaimed
    {
        get { return PlayerCharacter.Instance.PlayerMsg.DoubleSignInReward; }
    }
    public bool DoubleRewardAdAvaible
    {
        get
        {
            // LoadData leaves currentDayItem null when every day is claimed or today is outside
            // the loaded week: there is no day to double then.
            return currentDayItem != null && VerifyDoubleRewardAdAvaible() && currentDayItem.RewardType == DailyRewardType.Nomal;
        }
    }
    public bool ClaimedAllReward
    {
        get
        {
            int days = PlayerCharacter.Instance.SignInDays;
            // Unlike SignIn, this needs the last sign-in to be on an earlier day. With maxDay 7
            // and 7 days signed, it stays false on the day of the last claim and turns true the
            // next day.
            if (days >= maxDay && !TimeUtility.IsSameDay(PlayerCharacter.Instance.LastSignInTime, TimeUtility.Now()))
            {
                return true;
            }

            return false;
        }
    }

    public ICommand ExitCommand { get; private set; }
    public ICommand SignCommand { get; private set; }
    public ICommand DoubleSignCommand { get; private set; }

    private static SignInViewModel instance;
    public static SignInViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(SignInViewModel)) as SignInViewModel;

                if (!instance)
                    Debug.Log("Can not find SignInViewModel instance");
            }

            return instance;
        }
    }
    void Awake()
    {
        instance = this;
        maxDay = 0;
        foreach (KeyValuePair<int, DailyRewardData> pair in GameDataSet.Instance.dailyRewardDictionary)
        {
            if (pair.Key > maxDay)
            {
                maxDay = pair.Key;
            }
        }
    }

    void Start()
    {
        autoOpenTermlyPanel = true;
        // The list must exist before LoadData fills it.
        signInItemList = new ObservableList<DailyRewardItemModel>();
        LoadData();

        ExitCommand = new RelayCommand(ExitCurrentPanel);
        SignCommand = new RelayCommand(() => { SignAction(false); });
        DoubleSignCommand = new RelayCommand(() => { SignAction(true); });

        // Each subscription here is undone in OnDestroy.
        ClientService.Instance.ReplyClaimDailyRewardEvent += OnReplyClaimDailyRewardEvent;
        BagManager.Instance.DailyRewardDictionary.CollectionChanged += DailyRewardDictionary_CollectionChanged;
        CollectWayManager.Instance.RegisterWay(this);
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDisable()
    {
        instance = null;
    }

    void OnDestroy()
    {
        ClientService.Instance.ReplyClaimDailyRewardEvent -= OnReplyClaimDailyRewardEvent;
        BagManager.Instance.DailyRewardDictionary.CollectionChanged -= DailyRewardDictionary_CollectionChanged;
        CollectWayManager.Instance.UnRegisterWay(this);
        BindingManager.Instance.RemoveSource(this);
    }

    private bool autoOpenTermlyPanel;
    private bool isDouble = false;

    private void OnReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage message)
    {
        if (result == DailyRewardResult.Success)
        {
            MainMenuViewModel.Instance.HaveSigned = true;
            foreach (var reward in message.Rewards)
            {
                // Each non-avatar reward fires the current day's gold animation, so currentDayItem
                // must be set whenever the reply carries such rewards.
                if (reward.ItemType != ItemType.Avatar)
                {
                    currentDayItem.GoldFlyTrigger.Invoke(true);
                    continue;
                }

                // The first avatar reward replaces the open box with the gained-avatar box and
                // ends the loop; rewards after it are not animated.
                autoOpenTermlyPanel = false;
                var avatar = GameDataSet.Instance.GetAvatarData(reward.ItemID);
                var args = new MessageBoxManager.MessageBoxArgs
                {
                    iconObjectName = avatar.ModelName,
                    iconName = avatar.ItemName,
                    resultCallback = OnMessageBoxCallback,
                };
                AvatarViewModel.Instance.RefreshEquipByItemID(avatar.ItemID);
                MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                MessageBoxManager.Instance.Open("GainedAvatarMessageBox", args);
                AvatarViewModel.Instance.RefreshUnlockAvatar();
                break;
            }

            NotifyAllPropertiesChanged();
            // Besides the view model's own properties, each day model re-raises its properties.
            foreach (var item in signInItemList)
            {
                item.NotifyModelPropertiesChanged();
            }
        }
        else if (result == DailyRewardResult.AlreadyGainedAvatar)
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
            ToastViewModel.Instance.ShowText("已拥有该皮肤", false);
        }
        else
        {
            ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("DailySignInError"), false);
        }
        // This runs for every result, so on success properties are notified twice.
        NotifyAllPropertiesChanged();
    }

    void DailyRewardDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
    {
        // Each new bag entry is a day-to-item pair and updates every loaded model with the same
        // day; days outside the loaded block match nothing.
        foreach (var item in arg.NewItems)
        {
            var reward = (KeyValuePair<int,DailyRewardItem>)item;
            foreach (var model in signInItemList)
            {
                if (model.Day == reward.Key)
                {
                    model.SetMessage(reward.Value);
                }
            }
        }
        NotifyAllPropertiesChanged();
    }

    private bool VerifyDoubleRewardAdAvaible()
    {
        AdvertisementItem item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        if (!AdvertisementManager.Instance.IsRewardVideoAvailable(item.AdSceneID))
        {
            return false;
        }
        return true;
    }

    private void LoadData()
    {
        // With all days signed, nothing is loaded and currentDayItem stays null.
        if (PlayerCharacter.Instance.SignInDays >= maxDay)
        {
            return;
        }
        var dataSet = GameDataSet.Instance;
        var bagManager = BagManager.Instance;

        List<int> list = new List<int>();
        foreach (KeyValuePair<int, DailyRewardData> pair in dataSet.dailyRewardDictionary)
        {
            list.Add(pair.Key);
        }

        list.Sort();
        int signedDays = PlayerCharacter.Instance.SignInDays;
        // Blocks are seven days wide, and the loaded range is block*7+1 to (block+1)*7. For
        // example, 9 signed days gives block 1 and days 8 to 14, and 7 signed days also moves on
        // to days 8 to 14.
        int block = signedDays / 7;

        foreach (int day in list)
        {
            if (day <= block*7 || day > (block+1)*7)
            {
                continue;
            }
            DailyRewardData data = dataSet.dailyRewardDictionary[day];
            DailyRewardItem item;
            // A day missing from the bag leaves item null, and the model is still built.
            bagManager.DailyRewardDictionary.TryGetValue(day, out item);
            DailyRewardItemModel model = new DailyRewardItemModel(data, item, day);

            signInItemList.Add(model);
            // If several models report IsCurrentSign, the last one wins.
            if (model.IsCurrentSign)
                currentDayItem = model;
        }
    }

    //签到
    private void SignAction(bool doubleReward)
    {
        if (!doubleReward)
        {
            ClientService.Instance.ServerService.ClaimDailyReward();
        }
        else
        {
            AdvertisementItem adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
            AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, (result) =>
            {
                if (result == AdsResult.Finished)
                {
                    AnalyticsManager.Instance.SendEvent("DoubleRewardAD");
                    ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
                    // Captured before the doubled claim is sent, so it records whether a sign-in
                    // was still open at that moment; GoldFlyDownAction reads it.
                    isDouble = CanGetAward;
                    ClientService.Instance.ServerService.ClaimSignInReward(true);
                }
            });
        }
    }

    private void ExitCurrentPanel()
    {
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
    }

    public bool SignIn()
    {
        int days = PlayerCharacter.Instance.SignInDays;
        // A sign-in is open while fewer than maxDay days are signed and none was made today.
        if (days < maxDay && !TimeUtility.IsSameDay(PlayerCharacter.Instance.LastSignInTime, TimeUtility.Now()))
        {
            return true;
        }
        return false;
    }

    public void GoldFlyDownAction()
    {
        // Closes the panel after the gold animation only for a doubled claim.
        if (isDouble)
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        }
    }

    #region ICollectWayGoToPanel 实现
    public string ViewModelName
    {
        get { return BindName; }
    }

    public void OpenPanel(string panelName, string tableName)
    {
        // Both arguments are ignored, and the sign-in menu is opened each time.
        MessageBoxManager.Instance.Open("SignInMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
    }
    #endregion

    private void OnMessageBoxCallback(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {

        }
    }
}
