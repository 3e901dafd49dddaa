/*
 * Presents the skin (avatar) and head-label collections, keeps each item model in step with
 * inventory, time-limited items and server replies, and runs purchase, ad-unlock and equip flows.
 * Start builds the item lists from game data joined with bag unlock records, then subscribes to
 * bag collections, per-item message data and server reply events; OnDestroy detaches the same
 * handlers. Collection views attached through the write-only view properties get this class's sort
 * and filter, and every refresh re-derives list positions and fires layout triggers. Equipping
 * runs through OnEquiptItem, which moves the equipped flag, updates bound indices and asks the
 * server to select the skin when it differs from the player's current one. Newly unlocked KPI
 * skins wait in a queue and are shown one message box at a time from Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Gravity;
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// Bindable view model registered with the binding manager under BindName and with the collect-way
/// manager, so other panels can open this one on a given table or item.
/// </summary>
public class AvatarViewModel : BindableMonoBehaviour, ICollectWayGoToPanel, ICollectWaySelectItem
{
    /// <summary>
    /// Analytics payload sent whenever a skin is seen to become unlocked.
    /// </summary>
    private class UnlockAvatar
    {
        public string AvatarID;
    }

    /// <summary>
    /// Analytics payload sent whenever a head label is seen to become unlocked.
    /// </summary>
    private class UnlockHeadLabel
    {
        public string HeadLabelID;
    }

    /// <summary>
    /// Key under which Start registers this object as a binding source; ViewModelName returns the
    /// same value.
    /// </summary>
    public const string BindName = "AvatarViewModel";
    /// <summary>
    /// Fired after the main menu list's equip state changes, through RefreshEquipToTermly,
    /// RemoveTimeOverAvatar and RefreshUnlockAvatar.
    /// </summary>
    private AnimatorTrigger refreshLayOutTrigger = new AnimatorTrigger();
    /// <summary>
    /// Fired after each refresh of the avatar menu or main menu view and after every unlock reply,
    /// so bound layouts rebuild.
    /// </summary>
    private AnimatorTrigger refreshAvatarLayOutTrigger = new AnimatorTrigger();

    /// <summary>
    /// One-second step that Update subtracts from each tracked time-limited skin on each timer
    /// tick.
    /// </summary>
    private System.TimeSpan secondsTimeSpan;
    /// <summary>
    /// Created in Start with a one-second period; Update advances and resets it only while
    /// time-limited skins are tracked.
    /// </summary>
    private Timer countDownTimer;

    #region 当前显示的物品

    /// <summary>
    /// Read by SelectedIndex's getter; the setter shown does not write it.
    /// </summary>
    private int selectedIndex;
    private int selectingIndex;
    /// <summary>
    /// Backing field for EquipedIndex; it holds an item's Index, not its sorted list position.
    /// </summary>
    private int equipedIndex;
    private int equipingIndex;

    /// <summary>
    /// Wrapper whose source model is swapped on selection, so bindings keep one object while the
    /// shown skin changes.
    /// </summary>
    private AvatarItemModelWrapper currentAvatarItem;
    public AvatarItemModelWrapper CurrentAvatarItem
    {
        get { return currentAvatarItem; }
        set { SetProperty(ref currentAvatarItem, value); }
    }

    /// <summary>
    /// Locked KPI skins whose mission item exists in the bag; kept so OnDestroy can detach the
    /// mission handlers added in LoadData.
    /// </summary>
    private List<AvatarItemModel> avatarMissionList;
    private ObservableList<AvatarItemModel> avatarList;
    /// <summary>
    /// Lookup from skin item ID to its model, filled in LoadData from the same loop as avatarList;
    /// lookups by ID throughout the class go through it.
    /// </summary>
    internal Dictionary<string, AvatarItemModel> avatarContainer;
    private AvatarItemModel currentEquiped;

    private ICollectionView avatarMainMenuCollectionView;
    private ICollectionView avatarCollectionView;

    public AvatarPanelTable CurrentTableType
    {
        get { return currentTableType; }
        set { SetProperty(ref currentTableType, value); }
    }

    private AvatarPanelTable currentTableType;

    public AvatarItemModel CurrentEquiped
    {
        get { return currentEquiped; }
        set
        {
            SetProperty(ref currentEquiped, value);
        }
    }

    public string CountDown
    {
        // Null when nothing is equipped; OnEquiptItem and Update raise change notices for this
        // property.
        get { return currentEquiped == null ? null : currentEquiped.CountDown; }
    }

    public bool IsTimeLimit
    {
        get
        {
            return currentEquiped == null ? false : currentEquiped.IsTimeLimit;
        }
    }

    /// <summary>
    /// Equipped time-limited skins whose countdown is still running; Update ticks only these, and
    /// RemoveTimeOverAvatar drops entries.
    /// </summary>
    private List<AvatarItemModel> termlyAvatarList;

    public AnimatorTrigger RefreshLayOutTrigger
    {
        get { return refreshLayOutTrigger; }
        set
        {
            SetProperty(ref refreshLayOutTrigger, value);
        }
    }

    public AnimatorTrigger RefreshAvatarLayOutTrigger
    {
        get { return refreshAvatarLayOutTrigger; }
        set
        {
            SetProperty(ref refreshAvatarLayOutTrigger, value);
        }
    }

    /// <summary>
    /// 等待展示的新解锁物品
    /// </summary>
    internal Queue<UnlockAvatarPending> newUnlockAvatars;

    /// <summary>
    /// True between entering and leaving the "SkinMenu" state, as set by the state handlers
    /// registered in Start; many refreshes check it to decide between avatar-menu and main-menu
    /// behaviour.
    /// </summary>
    internal bool inAvatarMenu = false;

    /// <summary>
    /// Takes a sorted list position, matched against IndexOfAvatarList, not Index.
    /// </summary>
    public int SelectedIndex
    {
        get { return selectedIndex; }
        // Points the shared wrapper at the first model whose IndexOfAvatarList equals the value
        // and mirrors it into SelectingIndex; when no model matches, nothing changes.
        set
        {
            foreach (var avatarModel in avatarList)
            {
                if (avatarModel.IndexOfAvatarList == value)
                {
                    currentAvatarItem.ReplaceSource(avatarModel);
                    SelectingIndex = value;
                    break;
                }
            }
        }
    }

    public int SelectingIndex
    {
        get { return selectingIndex; }
        set { SetProperty(ref selectingIndex, value); }
    }

    public int EquipedIndex
    {
        get { return equipedIndex; }
        // Only a changed value triggers the search; the first model with a matching Index is
        // equipped unless it is already the equipped one.
        set
        {
            if (SetProperty(ref equipedIndex, value))
            {
                foreach (var avatarModel in avatarList)
                {
                    if (avatarModel.Index == value)
                    {
                        // OnEquiptItem writes EquipedIndex back; by then currentEquiped is this
                        // model and equipedIndex already holds its Index, so the write repeats the
                        // same value and any nested search skips past the equipped model.
                        if (avatarModel == currentEquiped)
                            continue;
                        OnEquiptItem(avatarModel);
                        break;
                    }
                }
            }
        }
    }

    public int EquipingIndex
    {
        get { return equipingIndex; }
        set { SetProperty(ref equipingIndex, value); }
    }

    public ObservableList<AvatarItemModel> AvatarList
    {
        get { return avatarList; }
        set { SetProperty(ref avatarList, value); }
    }

    /// <summary>
    /// Write-only hook for the view layer; the setter moves this class's sort and filter onto the
    /// new view.
    /// </summary>
    public ICollectionView AvatarMainMenuCollectionView
    {
        set
        {
            SetMainMenuCollectionView(value);
        }
    }

    public ICollectionView AvatarCollectionView
    {
        set
        {
            SetAvatarMenuCollectionView(value);
        }
    }

    public ICommand MainMenuAvatarRightCommand { get; set; }

    public ICommand BuyAvatarCommand { get; set; }
    public ICommand BuyHeadLabelCommand { get; set; }

    public ICommand ExitAvatarPanel { get; set; }

    public ICommand SelectAvatarTable { get; set; }
    public ICommand SelectHeadLabelTable { get; set; }

    public ICommand UnlockWayCommand { get; set; }
    public ICommand EquipHeadLabelCommand { get; set; }

    #endregion

    #region HeadLabel

    private int headLabelSelectedIndex;
    private int headLabelSelectingIndex;

    private AvatarItemModelWrapper currentHeadLabelItem;
    public AvatarItemModelWrapper CurrentHeadLabelItem
    {
        get { return currentHeadLabelItem; }
        set { SetProperty(ref currentHeadLabelItem, value); }
    }

    private ObservableList<AvatarItemModel> headLabelList;
    private ICollectionView headLabelCollectionView;

    /// <summary>
    /// Unlike SelectedIndex, this matches on Index and stores the value first.
    /// </summary>
    public int HeadLabelSelectedIndex
    {
        get { return headLabelSelectedIndex; }
        set
        {
            SetProperty(ref headLabelSelectedIndex, value);
            // There is no break, so if several head labels share an Index the last one in list
            // order becomes the wrapper's source.
            foreach (var item in headLabelList)
            {
                if (item.Index == value)
                {
                    currentHeadLabelItem.ReplaceSource(item);
                }
            }

            HeadLabelSelectingIndex = value;
        }
    }

    public int HeadLabelSelectingIndex
    {
        get { return headLabelSelectingIndex; }
        set { SetProperty(ref headLabelSelectingIndex, value); }
    }

    public ObservableList<AvatarItemModel> HeadLabelList
    {
        get { return headLabelList; }
        set { SetProperty(ref headLabelList, value); }
    }

    public ICollectionView HeadLabelCollectionView
    {
        set
        {
            SetHeadLabelCollectionView(value);
        }
    }
    #endregion

    private static AvatarViewModel instance;

    /// <summary>
    /// Falls back to a scene search when the cached reference is unset, and returns null when no
    /// such component exists.
    /// </summary>
    public static AvatarViewModel Instance
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed component as missing.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(AvatarViewModel)) as AvatarViewModel;
                if (!instance)
                {

                }
            }

            return instance;
        }
    }


    /// <summary>
    /// Caches the singleton early so other scripts' Start methods can reach it.
    /// </summary>
    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// Wires all state, commands and event subscriptions; it runs once, and OnDestroy undoes the
    /// subscriptions made here.
    /// </summary>
    void Start()
    {
        newUnlockAvatars = new Queue<UnlockAvatarPending>();
        termlyAvatarList = new List<AvatarItemModel>();

        // Created before any Update tick can reach it, because Update touches the timer only after
        // termlyAvatarList is filled.
        countDownTimer = new Timer(1f, true);
        secondsTimeSpan = new TimeSpan(0, 0, 1);

        // Both wrappers must exist before LoadData and LoadHeadLabelData, which call ReplaceSource
        // on them through the index setters and the first-item selection.
        currentAvatarItem = new AvatarItemModelWrapper(null);
        currentHeadLabelItem = new AvatarItemModelWrapper(null);
        LoadData();
        LoadHeadLabelData();     
        
        // The execute action is empty; the command only reports whether another item follows, e.g.
        // with 5 items in the main-menu view it can execute while SelectingIndex is 0 to 3.
        MainMenuAvatarRightCommand = new RelayCommand(() => { }, () => { return SelectingIndex < avatarMainMenuCollectionView.Count - 1; });

        ExitAvatarPanel = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.PopState();
        });

        // Entering the skin menu refreshes the full list and positions and opens the banner;
        // leaving clears the flag and closes it.
        ScreenManagerEx.Instance.RegisterStateEvent("SkinMenu", () =>
        {
            inAvatarMenu = true;
            RefreshAvatarMenuCollectionView();
            MainMenuViewModel.Instance.OpenBanner();
        }, () =>
        {
            inAvatarMenu = false;
            MainMenuViewModel.Instance.CloseBanner();
        });

        // Returning to the main menu re-applies the player's current skin, which picks up equips
        // skipped while inAvatarMenu was true.
        ScreenManagerEx.Instance.RegisterStateEvent("MainMenu", () =>
        {
            RefreshEquipByItemID(PlayerCharacter.Instance.CurrentAvatar);
        });

        BuyAvatarCommand = new RelayCommand(BuyAvatar);
        BuyHeadLabelCommand = new RelayCommand(BuyHeadLabel);

        UnlockWayCommand = new RelayCommand(UnlockWayAction, CanGoUnlcok);

        // Both table commands close and reopen the banner after the switch.
        SelectAvatarTable = new RelayCommand(() =>
        {
            SelectTable(AvatarPanelTable.Avatar);
            MainMenuViewModel.Instance.CloseBanner();
            MainMenuViewModel.Instance.OpenBanner();
        });

        SelectHeadLabelTable = new RelayCommand(() =>
        {
            SelectTable(AvatarPanelTable.HeadLabel);
            MainMenuViewModel.Instance.CloseBanner();
            MainMenuViewModel.Instance.OpenBanner();
        });

        EquipHeadLabelCommand = new RelayCommand(EquipHeadLabel);

        // These subscriptions reference this object; OnDestroy removes each one.
        ClientService.Instance.ReplyUnlockItemsEvent += Instance_ReplyUnlockItemsEvent;
        ClientService.Instance.ReplySelectPlayerHeadLabelEvent += Instance_ReplySelectPlayerHeadLabelEvent;
        CollectWayManager.Instance.RegisterWay(this);
        BindingManager.Instance.AddSource(this, BindName);
        BagManager.Instance.UnlockItemDictionary.CollectionChanged += UnlockItemDictionary_CollectionChanged;
        BagManager.Instance.TermlyItems.CollectionChanged += TermlyItems_CollectionChanged;
    }

    /// <summary>
    /// Each frame shows any pending unlock message, then, once per second while time-limited skins
    /// are tracked, ticks their countdowns down by one second.
    /// </summary>
    void Update()
    {
        OpenNewUnlockMessage();
        if (termlyAvatarList == null)
            return;

        if (termlyAvatarList.Count <= 0)
            return;

        countDownTimer.Update();

        if (countDownTimer.IsEnd)
        {
            countDownTimer.Reset();
            // Iterates over a copy, so the list may change while countdowns are updated without
            // breaking the loop.
            foreach (var item in termlyAvatarList.ToArray())
            {
                item.UpdateCountDown(secondsTimeSpan);
                NotifyPropertyChanged("CountDown");
            }
        }
    }

    /// <summary>
    /// Clears the cache so the Instance getter searches again after this component is disabled.
    /// </summary>
    void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Detaches every handler Start and the load methods attached, covering mission items, skin and
    /// head-label message data, server replies, bag collections, the collect-way registry and
    /// bindings.
    /// </summary>
    void OnDestroy()
    {
        foreach (var model in avatarMissionList)
        {
            if (model.MissionMessage != null)
                model.MissionMessage.PropertyChanged -= AvatarUnlockMissionItems_PropertyChanged;
        }

        foreach (var model in avatarList)
        {
            if (model.MessageData != null)
                model.MessageData.PropertyChanged -= avatarMessageData_PropertyChanged;
        }

        foreach (var model in headLabelList)
        {
            if (model.MessageData != null)
                model.MessageData.PropertyChanged -= headLabelMessageData_PropertyChanged;
        }

        ClientService.Instance.ReplySelectPlayerHeadLabelEvent -= Instance_ReplySelectPlayerHeadLabelEvent;
        ClientService.Instance.ReplyUnlockItemsEvent -= Instance_ReplyUnlockItemsEvent;
        BagManager.Instance.UnlockItemDictionary.CollectionChanged -= UnlockItemDictionary_CollectionChanged;
        BagManager.Instance.TermlyItems.CollectionChanged -= TermlyItems_CollectionChanged;
        CollectWayManager.Instance.UnRegisterWay(this);
        BindingManager.Instance.RemoveSource(this);
    }

    /// <summary>
    /// Only Add actions matter. A new time-limited entry whose RefID is not a skin is skipped.
    /// </summary>
    private void TermlyItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
    {
        if (arg.Action != NotifyCollectionChangedAction.Add)
            return;

        foreach (var item in arg.NewItems)
        {
            // Each new entry is a key/value pair; the skin is found by the item's RefID, not by
            // the pair's key.
            var kp = (KeyValuePair<string, TermlyItem>)item;
            if (!avatarContainer.ContainsKey(kp.Value.RefID))
            {
                continue;
            }

            avatarContainer[kp.Value.RefID].UpdateTermlyMessage(kp.Value);
        }
    }

    /// <summary>
    /// Handles newly added unlock records: a key naming a skin updates that skin, otherwise the
    /// record is matched to a head label by ItemID.
    /// </summary>
    private void UnlockItemDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        if (args.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (KeyValuePair<string, UnlockItem> item in args.NewItems)
            {
                if (avatarContainer.ContainsKey(item.Key))
                {
                    avatarContainer[item.Key].UpdateMessage(item.Value);
                    // Listening on the new record lets later IsUnlock changes reach
                    // avatarMessageData_PropertyChanged.
                    item.Value.PropertyChanged += avatarMessageData_PropertyChanged;
                    if (item.Value.IsUnlock)
                    {
                        //统计埋点
                        UnlockAvatar avatarEvent = new UnlockAvatar();
                        avatarEvent.AvatarID = item.Key;
                        AnalyticsManager.Instance.SendEvent(avatarEvent);

                        // Asks the server to select the new skin unless it is already the player's
                        // current one.
                        if (PlayerCharacter.Instance.CurrentAvatar != item.Key)
                            ClientService.Instance.ServerService.SelectPlayerAvatar(item.Key);

                        if (inAvatarMenu)
                        {
                            RefreshAvatarMenuSelectByItemID(item.Key);
                        }

                        // Non-KPI skins are equipped at once; KPI skins are queued for a
                        // gained-skin message box.
                        UnlockAdAvatar(avatarContainer[item.Key]);
                    }
                }
                else
                {
                    // Stops at the first head label with the same ItemID; records matching neither
                    // list are ignored.
                    foreach (var headLabel in headLabelList)
                    {
                        if (headLabel.ItemID == item.Value.ItemID)
                        {
                            headLabel.UpdateMessage(item.Value);
                            item.Value.PropertyChanged += headLabelMessageData_PropertyChanged;

                            if (item.Value.IsUnlock)
                            {
                                //统计埋点
                                UnlockHeadLabel headLabelEvent = new UnlockHeadLabel();
                                headLabelEvent.HeadLabelID = item.Key;
                                AnalyticsManager.Instance.SendEvent(headLabelEvent);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Server reply to an unlock request. Only a successful unlock selects the skin on the server.
    /// </summary>
    private void Instance_ReplyUnlockItemsEvent(InventoryResult result, string itemID, ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Avatar:          

                // The server is asked to select the skin only on success, and only when the player
                // is not already wearing it.
                if (result == InventoryResult.Success && PlayerCharacter.Instance.CurrentAvatar != itemID)
                    ClientService.Instance.ServerService.SelectPlayerAvatar(itemID);

                ReplyAvatarUnlock(result, itemID, itemType);

                if (inAvatarMenu)
                {
                    RefreshAvatarMenuCollectionView();
                }
                break;
            case ItemType.HeadLabel:
                ReplyHeadLabelUnlock(result, itemID, itemType);

                break;
        }

        // Fired for every reply, whatever its result or item type.
        RefreshAvatarLayOutTrigger.SetTrigger();
    }

    /// <summary>
    /// After a successful head-label selection, every equipped flag is cleared and the displayed
    /// head label is flagged when it matches the player's current one.
    /// </summary>
    private void Instance_ReplySelectPlayerHeadLabelEvent(SelectionResult result)
    {
        if (result != SelectionResult.Success)
            return;

        foreach (var headLabel in headLabelList)
        {
            if (headLabel.IsEquiped)
                headLabel.IsEquiped = false;

            if (PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel == this.currentHeadLabelItem.SourceModel.ItemID)
            {
                currentHeadLabelItem.SourceModel.IsEquiped = true;
            }
        }
    }

    /// <summary>
    /// Finds the skin owning the changed record and refreshes its properties; a change to IsUnlock
    /// that leaves it unlocked also sends analytics and tries to equip it.
    /// </summary>
    private void avatarMessageData_PropertyChanged(object sender, string property)
    {
        foreach (var model in avatarList)
        {
            if (model.MessageData == sender)
            {
                model.UpdateProperties();
                if (property == "IsUnlock" && model.IsUnlcok)
                {
                    UnlockAvatar avatarEvent = new UnlockAvatar();
                    avatarEvent.AvatarID = model.ItemID;
                    AnalyticsManager.Instance.SendEvent(avatarEvent);

                    // RefreshEquipByItemID only equips when inAvatarMenu is false.
                    RefreshEquipByItemID(model.ItemID);
                }
                break;
            }
        }
    }


    /// <summary>
    /// Splits unlocked skins by type: anything but KPI is equipped now, while KPI skins get a
    /// queued message box that Update opens later.
    /// </summary>
    private void UnlockAdAvatar(AvatarItemModel model)
    {
        if (model.UnlockType != UnlockType.KPI)
        {
            RefreshEquipByItemID(model.ItemID);
            return;
        }
        MessageBoxManager.MessageBoxArgs unlockUIArgs = new MessageBoxManager.MessageBoxArgs()
        {
            iconObjectName = model.ModelName,
            iconName = model.ItemName,
            resultCallback = OnGainAvatarMessageBoxCallback,
        };

        // The entry stays at the head of the queue until the box's callback dequeues it, so only
        // one gained-skin box is open at a time.
        newUnlockAvatars.Enqueue(new UnlockAvatarPending()
        {
            messageBoxName = "GainedAvatarMessageBox",
            messageArgs = unlockUIArgs,
            avatarID = model.ItemID,
        });
    }

    /// <summary>
    /// Closes the box on Yes, then dequeues the shown entry and applies equip and menu selection
    /// for its skin.
    /// </summary>
    private void OnGainAvatarMessageBoxCallback(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        }

        // Guards against a callback arriving after the queue has already been emptied.
        if (newUnlockAvatars.Count == 0)
            return;

        var data = newUnlockAvatars.Dequeue();

        RefreshEquipByItemID(data.avatarID);
        RefreshAvatarMenuSelectByItemID(data.avatarID);
        RefreshEquipByItemID(data.avatarID);
    }

    /// <summary>
    /// Refreshes every KPI skin tied to the changed mission item; there is no break, so all matches
    /// are updated.
    /// </summary>
    private void AvatarUnlockMissionItems_PropertyChanged(object sender, string property)
    {
        foreach (var model in avatarMissionList)
        {
            if (model.MissionMessage == sender)
            {
                model.UpdateProperties();
            }
        }
    }

    /// <summary>
    /// Refreshes the head label owning the changed record and reports it to analytics when IsUnlock
    /// changes to true.
    /// </summary>
    private void headLabelMessageData_PropertyChanged(object sender, string property)
    {
        foreach (var model in headLabelList)
        {
            if (model.MessageData == sender)
            {
                model.UpdateProperties();
                if (property == "IsUnlock" && model.IsUnlcok)
                {
                    //统计埋点
                    UnlockHeadLabel headLabelEvent = new UnlockHeadLabel();
                    headLabelEvent.HeadLabelID = model.ItemID;
                    AnalyticsManager.Instance.SendEvent(headLabelEvent);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Reacts only to a successful reply for the skin currently shown; a currency unlock raises
    /// change notices, plays the unlock effect and sound and equips it.
    /// </summary>
    private void ReplyAvatarUnlock(InventoryResult result, string itemID, ItemType itemType)
    {
        if (itemID != currentAvatarItem.ItemID)
        {
            return;
        }

        if (result != InventoryResult.Success)
        {
            return;
        }

        if (currentAvatarItem.UnlockType == UnlockType.Currency)
        {
            NotifyPropertyChanged("AvatarName");
            NotifyPropertyChanged("AvatarInfo");
            NotifyPropertyChanged("DiamondNum");
            NotifyPropertyChanged("IsBuyThisAvatar");
            ParticleController.Instance.PlayUnlockfx();
            GameAudioManager.Instance.PlaySingleAudio("UnlockStory");
            RefreshEquipByItemID(currentAvatarItem.ItemID);
        }
        else if (currentAvatarItem.UnlockType == UnlockType.Ad)
        {
        }
    }

    /// <summary>
    /// Returns early unless the reply is a success for the head label currently shown.
    /// </summary>
    private void ReplyHeadLabelUnlock(InventoryResult result, string itemID, ItemType itemType)
    {
        if (itemID != currentHeadLabelItem.ItemID)
        {
            return;
        }

        if (result != InventoryResult.Success)
        {
            return;
        }

        if (currentAvatarItem.UnlockType == UnlockType.Currency)
        {
        }
        else if (currentAvatarItem.UnlockType == UnlockType.Ad)
        {
        }
    }

    /// <summary>
    /// Same-table calls return before the property setter runs.
    /// </summary>
    private void SelectTable(AvatarPanelTable type)
    {
        if (CurrentTableType == type)
            return;

        CurrentTableType = type;
    }

    /// <summary>
    /// Starts a purchase of the shown skin: only Currency and Ad skins qualify, and one already
    /// unlocked in the inventory is skipped.
    /// </summary>
    private void BuyAvatar()
    {
        if (currentAvatarItem.SourceModel == null)
            return;

        if (currentAvatarItem.UnlockType != UnlockType.Currency && currentAvatarItem.UnlockType != UnlockType.Ad)
        {
            return;
        }

        UnlockItem unlockItem;
        BagManager.Instance.InventoryMsg.UnlockItems.TryGetValue(currentAvatarItem.ItemID, out unlockItem);
        if (unlockItem != null && unlockItem.IsUnlock)
            return;

        switch (currentAvatarItem.UnlockType)
        {
            case UnlockType.Currency:
                // The cost is sent to the server with the request; with too little gold only the
                // hint box opens and no request is made.
                int gold = currentAvatarItem.CurrencyUnlockCost;
                if (PlayerCharacter.Instance.Gold < gold)
                {
                    MessageBoxManager.MessageBoxArgs messageArgs = new MessageBoxManager.MessageBoxArgs();
                    messageArgs.messageText = "钻石不足";
                    messageArgs.resultCallback = OnMessageBoxResult;
                    MessageBoxManager.Instance.Open("HintMessageBox", messageArgs);
                    return;
                }

                ClientService.Instance.ServerService.UnlockItems(currentAvatarItem.ItemID, currentAvatarItem.AvatarItemType, gold);

                break;

            case UnlockType.Ad:
                // Ad unlocks resolve the advertisement through the skin's unlock data and hand off
                // to UnlockByAd.
                AdUnlockData adUnlock = GameDataSet.Instance.GetAdUnlockData(currentAvatarItem.NestData.UnlockItemID);
                UnlockByAd(adUnlock.AdvertisementID, currentAvatarItem.SourceModel);
                break;
            default:
                return;

        }
    }

    /// <summary>
    /// Head-label counterpart of BuyAvatar with the same guards; the branch is chosen from the
    /// source model's UnlockType.
    /// </summary>
    private void BuyHeadLabel()
    {
        if (currentHeadLabelItem.SourceModel == null)
            return;

        if (currentHeadLabelItem.UnlockType != UnlockType.Currency && currentHeadLabelItem.UnlockType != UnlockType.Ad)
        {
            return;
        }

        UnlockItem unlockItem;
        BagManager.Instance.InventoryMsg.UnlockItems.TryGetValue(currentHeadLabelItem.ItemID, out unlockItem);
        if (unlockItem != null && unlockItem.IsUnlock)
            return;

        switch (currentHeadLabelItem.SourceModel.UnlockType)
        {
            case UnlockType.Currency:
                int gold = currentHeadLabelItem.CurrencyUnlockCost;
                if (PlayerCharacter.Instance.Gold < gold)
                {
                    MessageBoxManager.MessageBoxArgs messageArgs = new MessageBoxManager.MessageBoxArgs();
                    messageArgs.messageText = "钻石不足";
                    messageArgs.resultCallback = OnMessageBoxResult;
                    MessageBoxManager.Instance.Open("HintMessageBox", messageArgs);
                    return;
                }

                ClientService.Instance.ServerService.UnlockItems(currentHeadLabelItem.ItemID, currentHeadLabelItem.AvatarItemType, gold);

                break;
            case UnlockType.Ad:
                AdUnlockData adUnlock = GameDataSet.Instance.GetAdUnlockData(currentHeadLabelItem.NestData.UnlockItemID);
                UnlockByAd(adUnlock.AdvertisementID, currentHeadLabelItem.SourceModel);
                break;
            default:
                return;

        }
    }

    /// <summary>
    /// Sends a selection request only for an unlocked head label; the equipped flags change later
    /// in Instance_ReplySelectPlayerHeadLabelEvent.
    /// </summary>
    private void EquipHeadLabel()
    {
        if (currentHeadLabelItem.SourceModel == null)
            return;

        if (!currentHeadLabelItem.IsUnlcok)
            return;

        ClientService.Instance.ServerService.SelectPlayerHeadLabel(currentHeadLabelItem.ItemID);
    }

    /// <summary>
    /// Sends the shown item's unlock type from whichever table is active to GoToUnlock.
    /// </summary>
    private void UnlockWayAction()
    {
        if (currentTableType == AvatarPanelTable.Avatar)
            GoToUnlock(currentAvatarItem.UnlockType);
        else
        {
            GoToUnlock(currentHeadLabelItem.UnlockType);
        }
    }

    /// <summary>
    /// Enable check for UnlockWayCommand: Virtual skins need a free time-limited use left, an
    /// expired cooldown and a valid ad state, and GachaBoxReward items need a gacha ad; every other
    /// type is allowed.
    /// </summary>
    private bool CanGoUnlcok()
    {
        if (currentTableType == AvatarPanelTable.Avatar)
        {
            if (currentAvatarItem.UnlockType == UnlockType.Virtual)
            {
                // Example: with a daily limit of 3 and 3 free uses taken, the command is disabled.
                if (PlayerCharacter.Instance.PlayerMsg.FreeTermlyTimes >= Config.dailyFreeTermlyAvatarTimes)
                {
                    return false;
                }

                if (PlayerCharacter.Instance.PlayerMsg.NextFreeTermlyTime > TimeUtility.Now())
                {
                    return false;
                }

                if (TermlyAvatarViewModel.Instance.FreeAvatarAdState != MainMenuViewModel.AdState.Valid)
                {
                    return false;
                }
            }
            else if (currentAvatarItem.UnlockType == UnlockType.GachaBoxReward)
            {
                return GachaBoxViewModel.Instance.GachaBoxAdAvailable();
            }
        }
        else
        {
            if (currentHeadLabelItem.UnlockType == UnlockType.GachaBoxReward)
            {
                return GachaBoxViewModel.Instance.GachaBoxAdAvailable();
            }
        }

        return true;
    }

    /// <summary>
    /// Routes each unlock type to the panel where it can be earned; other types do nothing.
    /// </summary>
    private void GoToUnlock(UnlockType type)
    {
        switch (type)
        {
            case UnlockType.AchivementReward:
                AchivementViewModel.Instance.TestEnterMessageBox();
                break;
            case UnlockType.DailyMissionReward:
                DailyMissionViewModel.Instance.TestEnterMessageBox();
                break;
            case UnlockType.DailyReward:
                MessageBoxManager.Instance.Open("SignInMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
                break;
            case UnlockType.GachaBoxReward:
                GachaBoxViewModel.Instance.TestEnterMessageBox();
                break;
            case UnlockType.Virtual:
                // Repeats the three CanGoUnlcok checks in the same order, each failure showing its
                // own hint toast instead of opening the menu.
                if (PlayerCharacter.Instance.PlayerMsg.FreeTermlyTimes >= Config.dailyFreeTermlyAvatarTimes)
                {
                    ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("TermlyMaxTime"), false);
                    return;
                }

                if (PlayerCharacter.Instance.PlayerMsg.NextFreeTermlyTime > TimeUtility.Now())
                {
                    ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("TermlyCountDownTime"), false);
                    return;
                }

                if (TermlyAvatarViewModel.Instance.FreeAvatarAdState != MainMenuViewModel.AdState.Valid)
                {
                    ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("TermlyAdLoadFail"), false);
                    return;
                }

                MessageBoxManager.Instance.Open("TermlyAvatarMenu", ScreenPanelsContainer.DummyMsgBoxArgs);
                break;


            default:

                break;
        }
    }

    /// <summary>
    /// Plays a reward video for the ad, and only a Finished result sends the unlock request with a
    /// count of 1; skipped or failed videos send nothing.
    /// </summary>
    private void UnlockByAd(string adID, AvatarItemModel model)
    {
        var adItem = GameDataSet.Instance.GetAdvertisementItemData(adID);
        // When no video is ready a toast is shown and nothing is played.
        if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adItem.AdSceneID))
        {
            ToastViewModel.Instance.ShowText("加载广告失败", false);
            return;
        }

        AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, (result) =>
        {
            if (result == AdsResult.Finished)
            {
                ClientService.Instance.ServerService.UnlockItems(model.ItemID, model.AvatarItemType, 1);
            }
        });
    }

    /// <summary>
    /// Shared callback that just closes the hint box opened by the buy methods.
    /// </summary>
    private void OnMessageBoxResult(MessageBoxResult result)
    {
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
    }

    /// <summary>
    /// Builds one model per head-label definition, joined with its unlock record when the bag has
    /// one, then applies equip flags and selection.
    /// </summary>
    private void LoadHeadLabelData()
    {
        headLabelList = new ObservableList<AvatarItemModel>();
        foreach (var item in GameDataSet.Instance.headLabelDataDictionary)
        {
            AvatarItemModel model = null;
            UnlockItem data;
            BagManager.Instance.UnlockItemDictionary.TryGetValue(item.Key, out data);
            model = new AvatarItemModel(item.Value, data);
            // Items without a record get no handler here; UnlockItemDictionary_CollectionChanged
            // subscribes when a record arrives later.
            if (data != null)
                data.PropertyChanged += headLabelMessageData_PropertyChanged;

            headLabelList.Add(model);
        }

        RefreshHeadLabelCollectionView();
    }

    /// <summary>
    /// Builds skin models from game data joined with bag unlock records, links locked KPI skins to
    /// their mission progress, restores active time-limited skins, then selects the first skin and
    /// equips the current one.
    /// </summary>
    private void LoadData()
    {
        avatarList = new ObservableList<AvatarItemModel>();
        avatarContainer = new Dictionary<string, AvatarItemModel>();
        avatarMissionList = new List<AvatarItemModel>();
        foreach (var item in GameDataSet.Instance.avatarDataDictionary)
        {
            AvatarItemModel model = null;
            UnlockItem data;
            BagManager.Instance.UnlockItemDictionary.TryGetValue(item.Key, out data);
            model = new AvatarItemModel(item.Value, data);
            if (data != null)
                data.PropertyChanged += avatarMessageData_PropertyChanged;

            // Only locked KPI skins whose mission item is already in the bag are tracked for
            // mission progress.
            if (model.UnlockType == UnlockType.KPI && !model.IsUnlcok)
            {
                KPIUnlockData kpiData =
                    GameDataSet.Instance.GetKPIUnlockData(model.NestData.UnlockItemID);

                UnlockMissionData missionData = GameDataSet.Instance.GetMissionData(kpiData.MissionID);
                MissionItem missionItem;
                if (BagManager.Instance.InventoryMsg.MissionItems.TryGetValue(missionData.MissionID, out missionItem))
                {
                    model.InitMissionMessage(missionItem, missionData);
                    missionItem.PropertyChanged += AvatarUnlockMissionItems_PropertyChanged;
                    avatarMissionList.Add(model);
                }
            }

            avatarList.Add(model);
            avatarContainer.Add(item.Key, model);
        }

        //初始化现在已经激活的 限时道具
        foreach (var termlyReward in GameDataSet.Instance.termlyRewardDictionary)
        {
            // Only time-limited rewards of type Avatar that are both active in the bag and known
            // in avatarContainer are applied.
            if (termlyReward.Value.ItemRef.ItemType != ItemType.Avatar)
                continue;

            TermlyItem termlyItem;

            if (!BagManager.Instance.TermlyItems.TryGetValue(termlyReward.Key, out termlyItem))
            {
                continue;
            }

            AvatarItemModel item;
            if (!avatarContainer.TryGetValue(termlyReward.Value.ItemRef.ItemID, out item))
                continue;

            item.UpdateTermlyMessage(termlyItem);

            // Expired items still get their message applied but are not ticked by Update.
            if (termlyItem.State != TermlyState.OverTime)
            {
                termlyAvatarList.Add(item);
            }
        }

        // Assumes avatar data has at least one entry.
        currentAvatarItem.ReplaceSource(avatarList[0]);
        RefreshEquipByItemID(PlayerCharacter.Instance.CurrentAvatar);

        if (inAvatarMenu)
        {
            RefreshAvatarMenuCollectionView();
        }
    }

    private void OnSelectHeadItem(AvatarItemModel itemModel)
    {
    }

    /// <summary>
    /// Moves the equipped flag from the previous model to this one, syncs EquipedIndex, notifies
    /// the countdown bindings and asks the server to select the skin if it differs from the
    /// player's current one.
    /// </summary>
    private void OnEquiptItem(AvatarItemModel itemModel)
    {
        if (currentEquiped != null)
            currentEquiped.IsEquiped = false;

        CurrentEquiped = itemModel;
        currentEquiped.IsEquiped = true;

        EquipedIndex = itemModel.Index;
        NotifyPropertyChanged("CountDown");
        NotifyPropertyChanged("IsTimeLimit");

        if (PlayerCharacter.Instance.CurrentAvatar != itemModel.ItemID)
            ClientService.Instance.ServerService.SelectPlayerAvatar(itemModel.ItemID);
    }

    /// <summary>
    /// Opens the head of the queue once; isView stops reopening it on later frames until
    /// OnGainAvatarMessageBoxCallback dequeues it.
    /// </summary>
    private void OpenNewUnlockMessage()
    {
        if (newUnlockAvatars.Count == 0)
            return;

        var data = newUnlockAvatars.Peek();

        if (data.isView)
            return;

        MessageBoxManager.Instance.Open(data.messageBoxName, data.messageArgs);
        data.isView = true;
    }

    public void RefreshTermlyDataState()
    {
        ClientService.Instance.ServerService.RefreshTermlyState();
        TermlyAvatarViewModel.Instance.RefreshCanCaimTermlyAvatarState();
    }

    /// <summary>
    /// Only acts inside the skin menu and for a known ID; positions are rebuilt before selecting so
    /// IndexOfAvatarList is current.
    /// </summary>
    public void RefreshAvatarMenuSelectByItemID(string avatarID)
    {
        if (!inAvatarMenu)
            return;

        if (string.IsNullOrEmpty(avatarID))
            return;

        AvatarItemModel model;
        if (!avatarContainer.TryGetValue(avatarID, out model))
            return;

        RefreshAvatarMenuCollectionView();

        SelectedIndex = model.IndexOfAvatarList;
        SelectingIndex = model.IndexOfAvatarList;
    }

    /// <summary>
    /// Equips only outside the skin menu; inside it the request is dropped, and the "MainMenu"
    /// state handler re-applies the current skin on return.
    /// </summary>
    public void RefreshEquipByItemID(string avatarID)
    {
        if (string.IsNullOrEmpty(avatarID))
            return;

        AvatarItemModel model;
        if (!avatarContainer.TryGetValue(avatarID, out model))
            return;

        if (!inAvatarMenu)
        {
            RefreshMainMenuCollectionView();
            OnEquiptItem(model);
            EquipingIndex = model.Index;
        }
    }

    /// <summary>
    /// Tracks and equips a newly time-limited skin once, then re-syncs EquipingIndex with the first
    /// equipped model in list order.
    /// </summary>
    public void RefreshEquipToTermly(AvatarItemModel model)
    {
        if (model.IsTimeLimit && !termlyAvatarList.Contains(model))
        {
            termlyAvatarList.Add(model);
            OnEquiptItem(model);
        }

        RefreshMainMenuCollectionView();

        foreach (var item in avatarList)
        {
            if (item.IsEquiped)
            {
                EquipingIndex = item.Index;
                break;
            }
        }

        RefreshLayOutTrigger.SetTrigger();
        NotifyPropertyChanged("IsTimeLimit");
    }

    /// <summary>
    /// Stops tracking the expired skin and equips the first unlocked skin in avatarList order,
    /// which is load order rather than sorted view order.
    /// </summary>
    public void RemoveTimeOverAvatar(AvatarItemModel model)
    {
        if (termlyAvatarList.Contains(model))
        {
            termlyAvatarList.Remove(model);
        }

        RefreshMainMenuCollectionView();

        foreach (var item in avatarList)
        {
            if (item.IsUnlcok)
            {
                OnEquiptItem(item);
                EquipingIndex = item.Index;
                break;
            }
        }

        RefreshLayOutTrigger.SetTrigger();
        NotifyPropertyChanged("IsTimeLimit");
    }

    /// <summary>
    /// 刷新已解锁角色显示
    /// </summary>
    public void RefreshUnlockAvatar()
    {
        refreshLayOutTrigger.SetTrigger();
    }

    /// <summary>
    /// Clears sort and filter from the previous view before switching, so it stops calling back
    /// into this object.
    /// </summary>
    private void SetHeadLabelCollectionView(ICollectionView value)
    {
        if (headLabelCollectionView != null)
        {
            headLabelCollectionView.Sort = null;
            headLabelCollectionView.Filter = null;
        }
        headLabelCollectionView = value;
        if (headLabelCollectionView != null)
        {
            // Apply new sort and filter
            headLabelCollectionView.Sort = SortHeadLabelItem;
            headLabelCollectionView.Filter = FilterHeadLabelItem;
        }   

        RefreshHeadLabelCollectionView();
    }

    /// <summary>
    /// With no current head label, the item at Index 0 is selected; otherwise every flag is cleared
    /// and the matching label is flagged and selected.
    /// </summary>
    private void RefreshHeadLabelCollectionView()
    {
        if (headLabelCollectionView != null)
        {
            // Try and refresh the new view.

            headLabelCollectionView.Refresh();
        }

        if (string.IsNullOrEmpty(PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel))        
        {
            HeadLabelSelectedIndex = 0;            
        }
        else
        {
            foreach (var item in headLabelList)
            {
                item.IsEquiped = false;
                if (item.ItemID == PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel)
                {
                    item.IsEquiped = true;
                    HeadLabelSelectedIndex = item.Index;
                }
            }
        }
    }

    /// <summary>
    /// Accepts every item, so the head-label view shows the full list.
    /// </summary>
    private bool FilterHeadLabelItem(object obj)
    {
        return true;
    }

    /// <summary>
    /// Orders by UnlockType value, then unlocked before locked; e.g. two labels of the same type
    /// where only the right one is unlocked compare as 1, moving the left one after it.
    /// </summary>
    private int SortHeadLabelItem(object left, object right)
    {
        AvatarItemModel targetLeft = left as AvatarItemModel;
        AvatarItemModel targetRight = right as AvatarItemModel;
        if (targetLeft.UnlockType > targetRight.UnlockType)
            return 1;
        if (targetLeft.UnlockType < targetRight.UnlockType)
            return -1;

        if (!targetLeft.IsUnlcok && targetRight.IsUnlcok)
        {
            return 1;
        }
        else if (targetLeft.IsUnlcok && !targetRight.IsUnlcok)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Same swap pattern as SetHeadLabelCollectionView, installing the avatar-menu sort and filter.
    /// </summary>
    private void SetAvatarMenuCollectionView(ICollectionView value)
    {
        if (avatarCollectionView != null)
        {
            avatarCollectionView.Sort = null;
            avatarCollectionView.Filter = null;
        }
        avatarCollectionView = value;
        if (avatarCollectionView != null)
        {
            // Apply new sort and filter
            avatarCollectionView.Sort = SortItemInAvatarMenu;
            avatarCollectionView.Filter = FilterAvatarMenuItem;
        }

        RefreshAvatarMenuCollectionView();

    }

    private void RefreshAvatarMenuCollectionView()
    {
        if (avatarCollectionView != null)
        {
            // Try and refresh the new view.

            avatarCollectionView.Refresh();
        }

        // Rewrites each model's list position from its Index after the refresh; SelectedIndex and
        // RefreshAvatarMenuSelectByItemID look items up by this value.
        foreach (var model in avatarList)
        {
            model.IndexOfAvatarList = model.Index;
        }

        refreshAvatarLayOutTrigger.SetTrigger();
    }

    private bool FilterAvatarMenuItem(object obj)
    {
        return true;
    }

    /// <summary>
    /// Ordering: Ad skins first, then KPI skins, then unlocked before locked, then by UnlockType
    /// value; e.g. a locked Ad skin sorts before an unlocked Currency skin because the Ad rule is
    /// checked first.
    /// </summary>
    private int SortItemInAvatarMenu(object left, object right)
    {
        AvatarItemModel targetLeft = left as AvatarItemModel;
        AvatarItemModel targetRight = right as AvatarItemModel;

        if (targetLeft.UnlockType == UnlockType.Ad && targetRight.UnlockType != UnlockType.Ad)
        {
            return -1;
        }

        if (targetLeft.UnlockType != UnlockType.Ad && targetRight.UnlockType == UnlockType.Ad)
        {
            return 1;
        }

        if (targetLeft.UnlockType == UnlockType.KPI && targetRight.UnlockType != UnlockType.KPI)
        {
            return -1;
        }

        if (targetLeft.UnlockType != UnlockType.KPI && targetRight.UnlockType == UnlockType.KPI)
        {
            return 1;
        }

        if (targetLeft.IsUnlcok && !targetRight.IsUnlcok)
        {
            return -1;
        }

        if (!targetLeft.IsUnlcok && targetRight.IsUnlcok)
        {
            return 1;
        }

        if (targetLeft.UnlockType > targetRight.UnlockType)
            return 1;
        if (targetLeft.UnlockType < targetRight.UnlockType)
            return -1;


        return 0;
    }

    /// <summary>
    /// Main menu shows only skins that are unlocked or time-limited.
    /// </summary>
    private bool FilterMainMenuItem(object obj)
    {
        AvatarItemModel model = obj as AvatarItemModel;
        return model.IsUnlcok || model.IsTimeLimit;
    }

    /// <summary>
    /// Unlocked skins first; within the same unlocked state, time-limited before others, else
    /// equal.
    /// </summary>
    private int SortItemInMainMenu(object left, object right)
    {
        AvatarItemModel targetLeft = left as AvatarItemModel;
        AvatarItemModel targetRight = right as AvatarItemModel;
        if (targetLeft.IsUnlcok && !targetRight.IsUnlcok)
        {
            return -1;
        }
        else if (!targetLeft.IsUnlcok && targetRight.IsUnlcok)
        {
            return 1;
        }
        else
        {
            if (targetLeft.IsTimeLimit && !targetRight.IsTimeLimit)
            {
                return -1;
            }
            else if (!targetLeft.IsTimeLimit && targetRight.IsTimeLimit)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Refreshes the filtered main-menu view if one is attached and always fires the avatar layout
    /// trigger.
    /// </summary>
    private void RefreshMainMenuCollectionView()
    {
        if (avatarMainMenuCollectionView != null)
        {
            avatarMainMenuCollectionView.Refresh();
        }

        refreshAvatarLayOutTrigger.SetTrigger();
    }

    /// <summary>
    /// Swaps sort and filter onto the new view, refreshes it, then sets EquipingIndex from the
    /// equipped model; a null view just detaches the old one.
    /// </summary>
    private void SetMainMenuCollectionView(ICollectionView value)
    {

        if (avatarMainMenuCollectionView != null)
        {
            avatarMainMenuCollectionView.Filter = null;
            avatarMainMenuCollectionView.Sort = null;
        }

        avatarMainMenuCollectionView = value;
        if (avatarMainMenuCollectionView == null)
            return;

        avatarMainMenuCollectionView.Sort = SortItemInMainMenu;
        avatarMainMenuCollectionView.Filter = FilterMainMenuItem;
        avatarMainMenuCollectionView.Refresh();

        // No break, so if several models were flagged equipped the last one in list order wins.
        foreach (var item in avatarList)
        {
            if (item.IsEquiped)
            {
                EquipingIndex = item.Index;
            }
        }
    }

    public string ViewModelName
    {
        get { return BindName; }
    }

    /// <summary>
    /// Enum.Parse throws for a table name that is not a member of AvatarPanelTable.
    /// </summary>
    public void OpenPanel(string panelName, string tableName)
    {
        ScreenManagerEx.Instance.PushState(panelName);
        if (!string.IsNullOrEmpty(tableName))
        {
            CurrentTableType = (AvatarPanelTable)Enum.Parse(typeof(AvatarPanelTable), tableName);
        }
    }

    /// <summary>
    /// Opens the skin menu on the table named after the item type, so ItemType names passed here
    /// must match AvatarPanelTable members.
    /// </summary>
    public void SelectItem(ItemType itemType, string itemID)
    {
        OpenPanel("SkinMenu", itemType.ToString());
        if (itemType == ItemType.Avatar)
        {
            RefreshAvatarMenuSelectByItemID(itemID);
            return;
        }

        // Head labels are matched by ItemID; an unknown ID leaves the selection unchanged.
        var headLabel = headLabelList.FirstOrDefault(item => item.ItemID == itemID);
        if (headLabel != null)
            HeadLabelSelectedIndex = headLabel.Index;
    }

    /// <summary>
    /// Inspector context-menu entry that pushes the skin menu state directly.
    /// </summary>
    [ContextMenu("EnterAvatar")]
    public void EnterAvatarPanel()
    {
        ScreenManagerEx.Instance.PushState("SkinMenu");
    }

    /// <summary>
    /// Inspector context-menu entry that reports one rewarded-video view to the server.
    /// </summary>
    [ContextMenu("AddAdsTimes")]
    public void AddAdsTimesAction()
    {
        ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
    }
    /// <summary>
    /// Member names must match the ItemType names that SelectItem passes through OpenPanel.
    /// </summary>
    public enum AvatarPanelTable
    {
        Avatar,
        HeadLabel
    }
}
