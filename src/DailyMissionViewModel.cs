/*
 * Shows the player's daily missions as a bindable list and handles selecting and claiming them.
 * LoadData pairs each mission definition from GameDataSet with the player's matching MissionItem
 * from BagManager and wraps the pair in a DailyMissionItemModel with a select command. Selecting a
 * completed mission sends a claim request and stores the model in currentModel, and the server
 * reply handler then shows either a failure toast or a reward popup for that model. Item change
 * events keep each model refreshed. The collection view handed in by binding orders the list
 * through SortItem.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using System.Collections.Generic;
using System;

public class DailyMissionViewModel : BindableMonoBehaviour
{
	public const string BindName = "DailyMissionViewModel";

	#region Properties

	ObservableList<DailyMissionItemModel> dailyMissionList;
	public ObservableList<DailyMissionItemModel> DailyMissionList
	{
		get { return dailyMissionList; }
		set { this.SetProperty (ref dailyMissionList, value); }
	}

	/// <summary>
	/// Set only through DailyMissionView; this is the view that SortItem and FilterItem are
	/// attached to.
	/// </summary>
	ICollectionView dailyMissionView;
	public ICollectionView DailyMissionView
	{
		// Write-only: the binding layer supplies the view, and the setter moves sort and filter
		// from the old view onto the new one.
		set { SetDailyMissionCollectionView(value); }
	}

	public ICommand BackCommand{ get; set; }

	#endregion

	/// <summary>
	/// Awake sets the static field and OnDisable clears it, so after a disable the next access
	/// searches the scene again. It logs and returns null if no instance is found.
	/// </summary>
	public static DailyMissionViewModel Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(DailyMissionViewModel)) as DailyMissionViewModel;
				if (!instance)
				{
					Debug.Log("Can not find DailyMissionViewModel instance");
				}
			}

			return instance;
		}
	}
	static DailyMissionViewModel instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// LoadData runs first, so dailyMissionList exists before any of the handlers subscribed
		// below can iterate it.
		LoadData ();

		ClientService.Instance.ReplyClaimMissionRewardEvent += Instance_ReplyClaimMissionRewardEvent;

		BackCommand = new RelayCommand(()=> { 

			ScreenManagerEx.Instance.PopState();

		}, null);

		// 更新GameTime任务
		BagManager.Instance.DailyMissionItems.CollectionChanged += MissionItems_CollectionChanged;
		// The first callback runs when the panel state is entered: it re-sorts the list and
		// reports game time. The second callback runs on exit: it drops the pending claim target
		// and closes the banner.
		ScreenManagerEx.Instance.RegisterStateEvent("DailyMissionPanel", () => {
			RefreshCollectionView();

			foreach (var model in dailyMissionList) {
				if (model.NestDailyMissionData.Type == KPIType.GameTime) {
					// 若任務已完成，則不更新持續時間類型的任務
					if (model.MissionState != MissionState.Uncompleted) {
						// This is break, not continue, so the first GameTime mission that is not
						// Uncompleted also stops the checks of any later GameTime missions.
						break;
					}

					// Minutes played today are the time since the last game start plus
					// DailyLastGameDuration. For example, 10.9 minutes plus 25 gives 35.9, which
					// is truncated to 35; a negative total is sent as 0.
					var currentTime = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastStartGameTime;
					currentTime += PlayerCharacter.Instance.PlayerMsg.DailyLastGameDuration;

					ClientService.Instance.ServerService.UpdateObjectiveState (KPIType.GameTime, Mathf.Max((int)currentTime.TotalMinutes, 0));
				}
			}
		

			MainMenuViewModel.Instance.OpenBanner();

		}, () =>
			{
				// Clearing the target means a Success reply that arrives after leaving the panel
				// opens no popup.
				currentModel = null;

				MainMenuViewModel.Instance.CloseBanner();
			});

		BindingManager.Instance.AddSource(this, BindName);
	}

	void OnDisable()
	{
		instance = null;
	}

	void OnDestroy()
	{
		foreach (var missionModel in dailyMissionList)
		{
			missionModel.NestMessage.PropertyChanged -= MissionItems_PropertyChanged;
		}

		ClientService.Instance.ReplyClaimMissionRewardEvent -= Instance_ReplyClaimMissionRewardEvent;
		BagManager.Instance.DailyMissionItems.CollectionChanged -= MissionItems_CollectionChanged;

		BindingManager.Instance.RemoveSource(this);
	}

	DailyMissionItemModel currentModel;
	/// <summary>
	/// Receives the result of the claim sent in OnSelectMissionItem. Each failure code shows a
	/// toast whose text is looked up by a hint key.
	/// </summary>
	void Instance_ReplyClaimMissionRewardEvent (MissionResult result)
	{
		if (result == MissionResult.AlreadyClaimed)
		{
			ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("MissionRewardAlreadyClaimed"), false);
		}
		else if (result == MissionResult.InvalidMissionID)
		{
			ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("InvalidMissionID"), false);
		}
		else if (result == MissionResult.UncompletedMission)
		{
			ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("UncompletedMission"), false);
		}
		else if (result == MissionResult.Success )
		{
			//NOTE: 更新任务列表
			RefreshCollectionView();

			// 弹出任务领取奖励框
			if(currentModel == null)
				return;

			// Currency rewards show only the amount. currentModel is not cleared in this branch,
			// while the non-currency branch clears it.
			if (currentModel.NestData.Reward.ItemType == ItemType.Currency)
			{
				MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs () {
					count = currentModel.NestData.Reward.Amount.ToString(),
					frameBgName = "Currency",
					resultCallback = OnMessageBoxCallback
				};

				MessageBoxManager.Instance.Open("MissionRewardMessageBox", args);
			}
			else
			{
				// Only Avatar and HeadLabel rewards set data; any other non-currency type leaves
				// it null, and the popup shows no icon.
				AvatarData data = null;
				// Selects the popup frame: it is "Avatar" or "HeadLabel", and empty for any other
				// reward type.
				string frameBgName = string.Empty;
				if (currentModel.NestData.Reward.ItemType == ItemType.Avatar)
				{
					frameBgName = "Avatar";
					data = GameDataSet.Instance.GetAvatarData(currentModel.NestData.Reward.ItemID);
				}
				else if (currentModel.NestData.Reward.ItemType == ItemType.HeadLabel)
				{
					frameBgName = "HeadLabel";
					data = GameDataSet.Instance.GetHeadLabelData(currentModel.NestData.Reward.ItemID);
				}

				MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs () {
					iconObjectName = data?.ModelName, 
					iconName = data?.ItemName,
					frameBgName = frameBgName,
					resultCallback = OnMessageBoxCallback
				};

				MessageBoxManager.Instance.Open("MissionRewardMessageBox", args);

				currentModel = null;
			}
		}
	}

	/// <summary>
	/// Only Add actions are handled. Each new item is a mission ID paired with its MissionItem; a
	/// model from LoadData with that ID gets the message attached and listens to it, and IDs with
	/// no model are ignored.
	/// </summary>
	void MissionItems_CollectionChanged (object sender, NotifyCollectionChangedEventArgs arg)
	{
		if (arg.Action == NotifyCollectionChangedAction.Add)
		{
			foreach(var item in arg.NewItems)
			{
				var pair = (KeyValuePair<int, MissionItem>)item;
				foreach (var missionModel in dailyMissionList)
				{
					if (missionModel.NestData.MissionID == pair.Key)
					{
						missionModel.SetMessage(pair.Value);
						pair.Value.PropertyChanged += MissionItems_PropertyChanged;
					}
				}
			}
		}
	}

	void MissionItems_PropertyChanged (object sender, string property)
	{
		// Only State and CurrentValue changes affect what a model shows, so other properties are
		// ignored.
		if (property != "State" && property != "CurrentValue")
			return;

		foreach (var missionModel in dailyMissionList)
		{
			// The reference comparison finds the model that wraps the MissionItem that changed.
			if (missionModel.NestMessage == sender)
				missionModel.RefreshPropertyChanged();
		}
	}

	void LoadData()
	{
		// Clearing the list makes a repeated call rebuild it instead of appending duplicates.
		if (dailyMissionList == null)
			dailyMissionList = new ObservableList<DailyMissionItemModel>();
		dailyMissionList.Clear();

		var dailyMissionItems = BagManager.Instance.DailyMissionItems;
		foreach (var pair in GameDataSet.Instance.dailyMissionDataDictionary)
		{
			MissionItem msgItem;
			// A definition with no player entry is skipped, so the list holds only missions
			// present in the bag.
			if (!dailyMissionItems.TryGetValue(pair.Key, out msgItem))
				continue;

			var missionModel = new DailyMissionItemModel(pair.Value, msgItem);
			if (msgItem != null)
			{
				msgItem.PropertyChanged += MissionItems_PropertyChanged;
			}
			// The lambdas capture this iteration's missionModel. CanSelectMission disables the
			// command once the mission is Claimed.
			missionModel.SelectCommand = new RelayCommand(() => {	OnSelectMissionItem (missionModel); }, () => CanSelectMission (missionModel));
			dailyMissionList.Add (missionModel);
		}
	}

	private void OnMessageBoxCallback(MessageBoxResult result)
	{
		// Only a Yes result closes the popup; any other result leaves it open.
		if (result == MessageBoxResult.Yes)
		{
			MessageBoxManager.Instance.CloseCurrentMessagebox(true);
		}
	}

	void OnSelectMissionItem(DailyMissionItemModel itemModel)
	{
		// The model is stored before the request so the reply handler knows which reward to show.
		// It is also set for Uncompleted missions, even though no claim follows for them.
		currentModel = itemModel;
		switch(itemModel.MissionState)
		{
		case MissionState.Completed:
			ClientService.Instance.ServerService.ClaimMissionReward (itemModel.NestData.MissionID, itemModel.NestData.MissionType);
			break;
		case MissionState.Uncompleted:
			var wayId = itemModel.NestData.GotoWayItemID;
			// An uncompleted mission with no goto way does nothing when selected.
			if (string.IsNullOrEmpty(wayId))
				break;

			CollectWayManager.Instance.GoToCollectWay(wayId);
			break;
		}
	}

	bool CanSelectMission(DailyMissionItemModel item)
	{
		return item.MissionState != MissionState.Claimed;
	}

	void SetDailyMissionCollectionView(ICollectionView value)
	{
		// Detaching from the old view stops it from calling this model's sort and filter.
		if (dailyMissionView != null)
		{
			dailyMissionView.Sort = null;
			dailyMissionView.Filter = null;
		}

		dailyMissionView = value;
		if (dailyMissionView != null)
		{
			dailyMissionView.Sort = SortItem;
			dailyMissionView.Filter = FilterItem;
		}

		RefreshCollectionView();
	}

	void RefreshCollectionView()
	{
		if (dailyMissionView != null)
			dailyMissionView.Refresh();
	}

	bool FilterItem(object obj)
	{
		return true;
	}

	/// <summary>
	/// Claimed missions go last, then Completed missions go first, then ascending MissionID. For
	/// example, Uncompleted 3, Completed 5 and Claimed 1 sort to 5, 3, 1. The as casts expect that
	/// every item is a DailyMissionItemModel.
	/// </summary>
	int SortItem(object left, object right)
	{
		var leftModel = left as DailyMissionItemModel;
		var rightModel = right as DailyMissionItemModel;

		// claimed状态的group在后
		if ((leftModel.MissionState == MissionState.Claimed) && rightModel.MissionState != MissionState.Claimed)
		{
			return 1;
		} 
		else if ((leftModel.MissionState != MissionState.Claimed) && rightModel.MissionState == MissionState.Claimed) 
		{
			return -1;
		}

		// completed状态的group在前
		if ((leftModel.MissionState != MissionState.Completed) && rightModel.MissionState == MissionState.Completed)
		{
			return 1;
		} 
		else if ((leftModel.MissionState == MissionState.Completed) && rightModel.MissionState != MissionState.Completed) 
		{
			return -1;
		}

		if (leftModel.NestData.MissionID < rightModel.NestData.MissionID)
		{
			return -1;
		} 
		else if (leftModel.NestData.MissionID > rightModel.NestData.MissionID) 
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Editor context-menu entry that pushes the panel state so the screen can be opened by hand.
	/// </summary>
	[ContextMenu("EnterMessageBox")]
	public void TestEnterMessageBox()    
	{
		ScreenManagerEx.Instance.PushState ("DailyMissionPanel");
	}
}
