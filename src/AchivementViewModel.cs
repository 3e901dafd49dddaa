/*
 * Builds the achievement screen's entries from static mission data and the player's mission
 * progress, and exposes them to UI bindings along with tab commands. Start wires events and calls
 * LoadData, which builds per-category lists and a flat list. UpdateAchivementCategoryItem flags
 * the first unclaimed entry of each sorted category, and the bound collection view shows flagged
 * entries whose type matches CurrentTable, ordered by SortItem. Selecting an entry either requests
 * a reward claim or jumps to a collect route. The server reply refreshes the lists and opens a
 * reward popup for the entry remembered in currentModel.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using Gravity.ColorRoad;
using System;
using System.Collections.Generic;

public class AchivementViewModel : BindableMonoBehaviour
{
	public const string BindName = "AchivementViewModel";
	#region Model
	
	/// <summary>
	/// Groups models by AchiveCategory; each list is re-sorted and scanned in
	/// UpdateAchivementCategoryItem so that the first unclaimed model per category gets its
	/// CurrentCategoryValue flag.
	/// </summary>
	private Dictionary<string, List<AchivementItemModel>> achivementCategoryDic;

    /// <summary>
    /// Models whose mission state is Claimed. LoadData fills it, and MissionItems_PropertyChanged
    /// adds to it with a Contains check against duplicates; nothing here removes entries.
    /// </summary>
    private ObservableList<AchivementItemModel> complatedAchivementList;
    public ObservableList<AchivementItemModel> ComplatedAchivementList
    {
        get { return complatedAchivementList; }
        set { SetProperty(ref complatedAchivementList, value); }
    }
    private ObservableList<AchivementItemModel> achivementList;
	public ObservableList<AchivementItemModel> AchivementList
	{
		get { return achivementList; }
        set { SetProperty(ref achivementList, value); }
	}
	
	private ICollectionView achivementView;
	/// <summary>
	/// Write-only: assigning a view installs this class's sort and filter callbacks on it through
	/// SetAchivementCollectionView.
	/// </summary>
	public ICollectionView AchivementView
    {
        set { SetAchivementCollectionView(value); }
    }

    private AchivementMissionType currentTable;
    /// <summary>
    /// Changing the tab re-runs the view filter, but only when SetProperty reports that the value
    /// actually changed.
    /// </summary>
    public AchivementMissionType CurrentTable
    {
        get { return currentTable; }
        set
        {
            if (SetProperty(ref currentTable, value))
            {
                RefreshCollectionView();
            }
        }
    }

    public ICommand BackCommand { get; set; }
    public ICommand GameTableCommand { get; set; }
    public ICommand PlayerTableCommand { get; set; }
    public ICommand AllClaimedTableCommand { get; set; }

    /// <summary>
    /// Entry last selected by the player; read when the claim reply arrives to decide which reward
    /// popup to show, and cleared on panel exit.
    /// </summary>
    AchivementItemModel currentModel;
	#endregion

	private static AchivementViewModel instance;

	/// <summary>
	/// Falls back to a scene search when no instance has registered through Awake, and logs when
	/// none is found; the result can still be null.
	/// </summary>
	public static AchivementViewModel Instance
	{
		get
		{
			if(instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(AchivementViewModel)) as AchivementViewModel;
				if(instance == null)
					Debug.Log("Can not find AchivementViewModel instance");
			}
			
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		CurrentTable = AchivementMissionType.Game;
		LoadData();
		
		// The three tab commands each switch the filter, then close and reopen the banner.
		BackCommand = new RelayCommand( 
			           				 () =>
											 {
												 ScreenManagerEx.Instance.PopState();
											 });
		GameTableCommand = new RelayCommand( 
			           				 () =>
											 {
                                                CurrentTable = AchivementMissionType.Game;
                                                MainMenuViewModel.Instance.CloseBanner();
                                                MainMenuViewModel.Instance.OpenBanner();
											 });
		PlayerTableCommand = new RelayCommand( 
			           				 () =>
											 {
                                                CurrentTable = AchivementMissionType.Player;
                                                MainMenuViewModel.Instance.CloseBanner();
                                                MainMenuViewModel.Instance.OpenBanner();
											 });
	    AllClaimedTableCommand = new RelayCommand( 
			           				 () =>
											 {
												 CurrentTable = AchivementMissionType.None;
                                                MainMenuViewModel.Instance.CloseBanner();
                                                MainMenuViewModel.Instance.OpenBanner();
											 });

        // These subscriptions are removed in OnDestroy. The panel's enter callback reopens the
        // banner and refreshes the view; its exit callback closes the banner and forgets the
        // selected entry.
        ClientService.Instance.ReplyClaimMissionRewardEvent += Instance_ReplyClaimMissionRewardEvent;
        BagManager.Instance.AchivementMissionItems.CollectionChanged += MissionItems_CollectionChanged;
        ScreenManagerEx.Instance.RegisterStateEvent("AchivementPanel", ()=>
        {
            MainMenuViewModel.Instance.OpenBanner();
            RefreshCollectionView();
        },
        () =>
        {
            MainMenuViewModel.Instance.CloseBanner();
            currentModel = null;
        });
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDisable()
    {
        // Clearing here makes the next Instance access search the scene again.
        instance = null;
    }

    void OnDestroy()
	{
        // Detaches the progress handler that LoadData or MissionItems_CollectionChanged attached
        // to each model's mission item.
        foreach (AchivementItemModel achivement in achivementList)
        {
            achivement.NestMessage.PropertyChanged -= MissionItems_PropertyChanged;
        }
        ClientService.Instance.ReplyClaimMissionRewardEvent -= Instance_ReplyClaimMissionRewardEvent;
        BagManager.Instance.AchivementMissionItems.CollectionChanged -= MissionItems_CollectionChanged;
        BindingManager.Instance.RemoveSource(this);
	}

    /// <summary>
    /// Each failure result shows a hint toast and stops; any other non-Success result is ignored
    /// silently. On success, categories are re-sorted and flags recomputed. A popup then shows the
    /// reward of currentModel: currencies show the amount, while avatars and head labels show an
    /// icon looked up by ItemID.
    /// </summary>
    void Instance_ReplyClaimMissionRewardEvent(MissionResult result)
    {
        if (result == MissionResult.AlreadyClaimed)
        {
            ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("MissionRewardAlreadyClaimed"), false);
            return;
        }
        else if (result == MissionResult.InvalidMissionID)
        {
            ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("InvalidMissionID"), false);
            return;
        }
        else if (result == MissionResult.UncompletedMission)
        {
            ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("UncompletedMission"), false);
            return;
        }
        else if (result != MissionResult.Success)
        {
            return;
        }

        UpdateAchivementCategoryItem();
        RefreshCollectionView();

        if (currentModel != null)
        {
            if (currentModel.NestData.Reward.ItemType == ItemType.Currency)
            {
                MessageBoxManager.MessageBoxArgs currencyCongregration = new MessageBoxManager.MessageBoxArgs();
                currencyCongregration.count = currentModel.NestData.Reward.Amount.ToString();
                currencyCongregration.frameBgName = "Currency";
                currencyCongregration.resultCallback = OnMessageBoxCallback;
                MessageBoxManager.Instance.Open("MissionRewardMessageBox", currencyCongregration);
                return;
            }
            else
            {
                AvatarData data = null;
                string frameName = string.Empty;
                if (currentModel.NestData.Reward.ItemType == ItemType.Avatar)
                {
                    frameName = "Avatar";
                    data = GameDataSet.Instance.GetAvatarData(currentModel.NestData.Reward.ItemID);
                }
                else if (currentModel.NestData.Reward.ItemType == ItemType.HeadLabel)
                {
                    frameName = "HeadLabel";
                    data = GameDataSet.Instance.GetHeadLabelData(currentModel.NestData.Reward.ItemID);
                }
                MessageBoxManager.MessageBoxArgs rewardArgs = new MessageBoxManager.MessageBoxArgs();
                // data stays null when the reward type is neither Avatar nor HeadLabel: the popup
                // then shows no icon.
                rewardArgs.iconObjectName = data?.ModelName;
                rewardArgs.iconName = data?.ItemName;
                rewardArgs.frameBgName = frameName;
                rewardArgs.resultCallback = OnMessageBoxCallback;
                MessageBoxManager.Instance.Open("MissionRewardMessageBox", rewardArgs);
            }

            currentModel = null;
        }
    }

    /// <summary>
    /// Only Add actions are handled. Each new item is a KeyValuePair of mission ID to MissionItem;
    /// it is attached to every model with that MissionID, and its progress changes are watched from
    /// then on.
    /// </summary>
    void MissionItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
    {
        if (arg.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (object map in arg.NewItems)
            {
                KeyValuePair<int, MissionItem> mapping = (KeyValuePair<int, MissionItem>)map;
                foreach (AchivementItemModel model in achivementList)
                {
                    if (model.NestData.MissionID == mapping.Key)
                    {
                        model.SetMessage(mapping.Value);
                        mapping.Value.PropertyChanged += MissionItems_PropertyChanged;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reacts only to State and CurrentValue changes. The sender is matched by reference against
    /// each model's NestMessage, and that model re-raises its property notifications.
    /// </summary>
    void MissionItems_PropertyChanged(object sender, string property)
    {
        if (property == "State" || property == "CurrentValue")
        {
            foreach (var model in achivementList)
            {
                if (model.NestMessage == sender)
                {
                    model.RefreshPropertyChanged();
                    if (model.MissionState == MissionState.Claimed && !complatedAchivementList.Contains(model))
                    {
                        complatedAchivementList.Add(model);
                    }
                }
            }
        }
    }

    void OnMessageBoxCallback(MessageBoxResult result)
    {
        // Only a Yes answer closes the popup; other answers leave it open.
        if (result == MessageBoxResult.Yes)
        {
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        }
    }

    /// <summary>
    /// For each mission definition, looks up player progress under the same key. When the bag has
    /// no entry, item stays null and the model is still built, but it is neither watched nor
    /// counted as claimed.
    /// </summary>
    void LoadData()
    {
        GameDataSet gameDs = GameDataSet.Instance;
        BagManager bag = BagManager.Instance;
        achivementCategoryDic = new Dictionary<string, List<AchivementItemModel>>();
        achivementList = new ObservableList<AchivementItemModel>();
        complatedAchivementList = new ObservableList<AchivementItemModel>();
        foreach (var pair in gameDs.achivementMissionDataDictionary)
        {
            MissionItem item = null;
            bag.AchivementMissionItems.TryGetValue(pair.Key, out item);
            AchivementItemModel itemModel = new AchivementItemModel(pair.Value, item);

            if (!achivementCategoryDic.ContainsKey(pair.Value.AchiveCategory))
            {
                achivementCategoryDic.Add(pair.Value.AchiveCategory, new List<AchivementItemModel>());
            }
            achivementCategoryDic[pair.Value.AchiveCategory].Add(itemModel);

            if (item != null)
                item.PropertyChanged += MissionItems_PropertyChanged;

            if ( item != null && item.State == MissionState.Claimed)
            {
                complatedAchivementList.Add(itemModel);
            }
            // The lambda captures this iteration's itemModel, so each entry's select command acts
            // on its own model.
            itemModel.SelectCommand = new RelayCommand(
                                             () =>
                                             {
                                                 OnSelectItem(itemModel);
                                             });
            achivementList.Add(itemModel);
        }

        UpdateAchivementCategoryItem();
    }

    /// <summary>
    /// Sorting uses AchivementItemModel's own ordering. Models are then cleared in turn until the
    /// first unclaimed one is set true and the loop breaks. Example: for a category sorted as
    /// Claimed, Claimed, Completed, Uncompleted, the first two get false, the third gets true, and
    /// the fourth is not visited.
    /// </summary>
    void UpdateAchivementCategoryItem()
    {
        // find current item
        foreach (var category in achivementCategoryDic)
        {
            // sort
            category.Value.Sort();
            foreach (var model in category.Value)
            {
                model.CurrentCategoryValue = false;
                if (model.MissionState != MissionState.Claimed)
                {
                    model.CurrentCategoryValue = true;
                    break;
                }
            }
        }
        RefreshCollectionView();
    }

    /// <summary>
    /// Completed entries send a claim request, and the reply handler finishes the flow. Uncompleted
    /// entries with a GotoWayItemID open its collect route. Other states only record currentModel.
    /// </summary>
    void OnSelectItem(AchivementItemModel itemModel)
    {
        currentModel = itemModel;
        switch (itemModel.MissionState)
        {
            case MissionState.Completed:
                {
                    ClientService.Instance.ServerService.ClaimMissionReward(itemModel.NestData.MissionID, itemModel.NestData.MissionType);
                }
                break;
            case MissionState.Uncompleted:
                {
                    string itemID = itemModel.NestData.GotoWayItemID;
                    if (string.IsNullOrEmpty(itemID))
                        return;
                    CollectWayManager.Instance.GoToCollectWay(itemID);
                }
                break;
        }
    }

	void SetAchivementCollectionView(ICollectionView value)
	{
		// Removes sort and filter from the previously bound view so it stops calling back into
		// this instance.
		if(achivementView != null)
		{
			achivementView.Sort = null;
			achivementView.Filter = null;
		}
		
		achivementView = value;
		if(achivementView != null)
		{
            achivementView.Sort = SortItem;
			achivementView.Filter = FilterItem;
		}

		RefreshCollectionView();
	}
	
	
	void RefreshCollectionView()
	{
		if(achivementView != null)
        {
			achivementView.Refresh();
        }
	}
	
	bool FilterItem(object obj)
	{
		AchivementItemModel model = obj as AchivementItemModel;
		// Shows a model only when its type matches the current tab and it is its category's
		// flagged entry.
		return model.NestAchivementData.AchivementType == currentTable && model.CurrentCategoryValue;
	}

    /// <summary>
    /// Puts Completed (claimable) entries first and Claimed entries last, with ties broken by
    /// ascending MissionID. Example: Completed #7, Uncompleted #3 and Claimed #1 sort as #7, #3,
    /// #1.
    /// </summary>
    int SortItem(object left, object right)
    {
        AchivementItemModel firstItem = left as AchivementItemModel;
        AchivementItemModel secondItem = right as AchivementItemModel;
        if (firstItem.MissionState == MissionState.Claimed && secondItem.MissionState != MissionState.Claimed)
            return 1;
        else if (firstItem.MissionState != MissionState.Claimed && secondItem.MissionState == MissionState.Claimed)
            return -1;
        else if (firstItem.MissionState != MissionState.Completed && secondItem.MissionState == MissionState.Completed)
            return 1;
        else if (firstItem.MissionState == MissionState.Completed && secondItem.MissionState != MissionState.Completed)
            return -1;
        else if (firstItem.NestData.MissionID < secondItem.NestData.MissionID)
            return -1;
        else if (firstItem.NestData.MissionID > secondItem.NestData.MissionID)
            return 1;
        return 0;
    }

	/// <summary>
	/// Editor context-menu entry that opens the panel by pushing its screen state.
	/// </summary>
	[ContextMenu("EnterMessageBox")]
	public void TestEnterMessageBox()
	{
		ScreenManagerEx.Instance.PushState("AchivementPanel");
	}
}
