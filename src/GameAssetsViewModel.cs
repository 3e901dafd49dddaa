using UnityEngine;
using System;
using Gravity.DataBinding;
using Gravity.ColorRoad;
using Gravity.Platform.Android;

/// <summary>
/// Class game assets view model.
/// </summary>
public class GameAssetsViewModel : BindableMonoBehaviour
{
	public const string BindName = "GameAssetsViewModel";
	
	/// <summary>
	/// 的当前状态
	/// </summary>
	private GameAssetState currentState;

	/// <summary>
	/// Gets or sets the state of the current.
	/// </summary>
	/// <value>
	/// The state of the current.
	/// </value>
	public GameAssetState CurrentState
	{
		get
		{
			return currentState;
		}
		set
		{
			if(SetProperty(ref currentState, value, "CurrentState")){
				if (collectionView != null)
				{
					collectionView.Refresh();
				}
			}
		}
	}

	/// <summary>
	/// 的当前选物体模型
	/// </summary>
	private GameAsstesItemModel currentItemModel;

	private ICollectionView collectionView;

	/// <summary>
	/// Gets the name of the asset.
	/// </summary>
	/// <value>
	/// The name of the asset.
	/// </value>
	public string AssetName
	{
		get
		{
			if(currentItemModel == null)
			{
				return null;
			}
			return currentItemModel.AssetName;
		}
	}

	/// <summary>
	/// Gets the name of the big asset image.
	/// </summary>
	/// <value>
	/// The name of the big asset image.
	/// </value>
	public string BigAssetImageName
	{ 
		get
		{
			if(currentItemModel == null)
			{
				return null;
			}
			return currentItemModel.BigImageName;
		}
	}

	/// <summary>
	/// Gets the asset info.
	/// </summary>
	/// <value>
	/// The asset info.
	/// </value>
	public string AssetInfo
	{
		get
		{
			if(currentItemModel == null)
			{
				return null;
			}
			return currentItemModel.AssetInfo;
		}
	}

	/// <summary>
	/// Gets the name of the shadow asset.
	/// </summary>
	/// <value>
	/// The name of the shadow asset.
	/// </value>
	public string ShadowAssetName
	{
		get
		{
			if(currentItemModel == null)
			{
				return null;
			}
			return currentItemModel.ShadowImageName;
		}
	}
	
	/// <summary>
	/// Gets the unlock text.
	/// </summary>
	/// <value>
	/// The unlock text.
	/// </value>
	public string UnlockDiamond
	{
		get
		{
			if(currentItemModel == null)
			{
				return null;
			}
			return GetDiamondByUnlockItemID(currentItemModel.UnlockItemID) + " 解锁";
		}
	}

	/// <summary>
	/// Gets a value indicating whether this asset is unlock.
	/// </summary>
	/// <value>
	/// <c>true</c> if this asset is unlock; otherwise, <c>false</c>.
	/// </value>
	public bool IsAssetUnlock
	{
		get
		{
			return currentItemModel != null ? currentItemModel.IsUnlock : false;
		}
	}

	/// <summary>
	/// 的游戏资产列表
	/// </summary>
	private ObservableList<GameAsstesItemModel> gameAssetsList;

	/// <summary>
	/// Gets or sets the game assets list.
	/// </summary>
	/// <value>
	/// The game assets list.
	/// </value>
	public ObservableList<GameAsstesItemModel> GameAssetsList
	{
		get
		{
			return gameAssetsList;
		}
		set
		{
			SetProperty(ref gameAssetsList, value, "GameAssetsList");
		}
	}

	/// <summary>
	/// Sets the collection view.
	/// </summary>
	/// <value>
	/// The collection view.
	/// </value>
	public ICollectionView CollectionView
	{
		set
		{
			SetGameAssetsCollectionView(value);
		}
	}

	/// <summary>
	/// Gets or sets the unlock assets.
	/// </summary>
	/// <value>
	/// The unlock assets.
	/// </value>
	public ICommand UnlockAssets
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the back main menu.
	/// </summary>
	/// <value>
	/// The back main menu.
	/// </value>
	public ICommand BackMainMenu
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the on click building toggle.
	/// </summary>
	/// <value>
	/// The on click building toggle.
	/// </value>
	public ICommand OnClickBuildingToggle
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the on click plant toggle.
	/// </summary>
	/// <value>
	/// The on click plant toggle.
	/// </value>
	public ICommand OnClickPlantToggle
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the on click car toggle.
	/// </summary>
	/// <value>
	/// The on click car toggle.
	/// </value>
	public ICommand OnClickCarToggle
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the on click people toggle.
	/// </summary>
	/// <value>
	/// The on click people toggle.
	/// </value>
	public ICommand OnClickPeopleToggle
	{
		get;
		set;
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static GameAssetsViewModel Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof (GameAssetsViewModel)) as GameAssetsViewModel;
			}
			return instance;
		}
	}
	
	private static GameAssetsViewModel instance;
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;	
	}

	void OnDisable()
	{
		instance = null;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		LoadGameAssetsData();

		UnlockAssets = new RelayCommand(UnlockAsstesItem,CanUnlockAsstes);
		BackMainMenu = new RelayCommand(()=>
        {
            CurrentState = GameAssetState.Building;
            currentItemModel.IsSelect = false;
            ReturnInitialState();
            ScreenManagerEx.Instance.PopState();
        }, null);
		OnClickBuildingToggle = new RelayCommand(()=>CurrentState = GameAssetState.Building);
		OnClickCarToggle = new RelayCommand(()=>CurrentState = GameAssetState.Car);
		OnClickPlantToggle = new RelayCommand(()=>CurrentState = GameAssetState.Plant);
		OnClickPeopleToggle = new RelayCommand(()=>CurrentState = GameAssetState.People);
		ClientService.Instance.ReplyUnlockItemsEvent += new Action<Gravity.ColorRoad.InventoryResult, string, Gravity.ColorRoad.ItemType>(Instance_ReplyUnlockItemsEvent);
		BindingManager.Instance.AddSource(this, BindName);
	}

    void ReturnInitialState()
    {
        currentItemModel = gameAssetsList[0];
        NotifyRelatedPropertyChanged();
    }

	void OnDestroy()
	{
		ClientService.Instance.ReplyUnlockItemsEvent -= new Action<Gravity.ColorRoad.InventoryResult, string, Gravity.ColorRoad.ItemType>(Instance_ReplyUnlockItemsEvent);
		BindingManager.Instance.RemoveSource(this);
	}

	void Instance_ReplyUnlockItemsEvent (Gravity.ColorRoad.InventoryResult result, string itemID, Gravity.ColorRoad.ItemType itemType)
	{
		if(itemType != currentItemModel.ItemState)
		{
			return;
		}

		if(result == InventoryResult.Success)
		{
			NotifyPropertyChanged("UnlockDiamond");
			NotifyPropertyChanged("IsAssetUnlock");

            WBServiceProvider.Instance.OpenAds(GameDataSet.Instance.GetAdvertisementItemData(AdCategory.LevelSuccess).AdSceneID);
		}
		else if(result == InventoryResult.AlreadyBought)
		{
			Debug.Log("have bought.");
		}
		else
		{
			ToastViewModel.Instance.ShowText("钻石不足！", false);
		}
	}

	void LoadGameAssetsData()
	{
		currentState = GameAssetState.Building;
		gameAssetsList = new ObservableList<GameAsstesItemModel>();
		foreach(var data in GameDataSet.Instance.assetsDataDictionary)
		{
			GameAsstesItemModel itemModel = new GameAsstesItemModel(data.Value);
			if(BagManager.Instance.UnlockItemDictionary.ContainsKey(data.Key))
			{
				itemModel.IsUnlock = true;
				itemModel.SetColor = "Unlock";
			}
			else
			{
				itemModel.IsUnlock = false;
			}
			itemModel.BgImageName = "Btn_tujian_weixuanzhong";
			itemModel.AssetImageName = data.Value.IconName;
			itemModel.SelectCommand = new RelayCommand(()=>OnSelectItem(itemModel));
			gameAssetsList.Add(itemModel);
			currentItemModel = gameAssetsList[0];
		}
	}

	void OnSelectItem(GameAsstesItemModel itemModel)
	{
		if(currentItemModel != null)
		{
			currentItemModel.IsSelect = false;
		}
		currentItemModel = itemModel;
		currentItemModel.IsSelect = true;
		NotifyRelatedPropertyChanged();
	}

	void NotifyRelatedPropertyChanged()
	{
		NotifyPropertyChanged("AssetName");
		NotifyPropertyChanged("AssetInfo");
		NotifyPropertyChanged("BigAssetImageName");
		NotifyPropertyChanged("ShadowAssetName");
		NotifyPropertyChanged("UnlockDiamond");
		NotifyPropertyChanged("IsAssetUnlock");
	}

	int GetDiamondByUnlockItemID(string item)
	{
		CurrencyUnlockData data = null;
		GameDataSet.Instance.currencyUnlockDataDictionary.TryGetValue(item, out data);
		return data.count;
	}

	void UnlockAsstesItem()
	{
		string itemID = currentItemModel.AssetItemID;
		ItemType itemType = currentItemModel.ItemState;
		int diamond = GetDiamondByUnlockItemID(currentItemModel.UnlockItemID);
        if (!currentItemModel.IsCanUnlock)
        {
            MessageBoxManager.MessageBoxArgs mbArgs = new MessageBoxManager.MessageBoxArgs()
            {
                messageText = "该物品暂未开放！",
                resultCallback = OnMessageBoxResult,
            };
            MessageBoxManager.Instance.Open("HintMessageBox", mbArgs);
            return;
        }
		if(PlayerCharacter.Instance.Gold < diamond)
		{
			MessageBoxManager.MessageBoxArgs mbArgs = new MessageBoxManager.MessageBoxArgs()
			{
				messageText = "钻石不足！",
				resultCallback = OnMessageBoxResult,
			};
			MessageBoxManager.Instance.Open("HintMessageBox", mbArgs);
			return;
		}
		if(BagManager.Instance.InventoryMsg.UnlockItems.ContainsKey(itemID))
		{
			MessageBoxManager.MessageBoxArgs mbArgs = new MessageBoxManager.MessageBoxArgs()
			{
				messageText = "该物品已解锁！",
				resultCallback = OnMessageBoxResult,
			};
			MessageBoxManager.Instance.Open("HintMessageBox", mbArgs);
			return;
		}
		
		ParticleController.Instance.PlayUnlockAssetsfx();
		GameAudioManager.Instance.PlaySingleAudio("UnlockStory");
		UnlockGPE payload = new UnlockGPE()
		{
			GPEID = itemID,
		};
		AnalyticsManager.Instance.SendEvent(payload);
		
		ClientService.Instance.ServerService.UnlockItems(itemID, itemType, diamond);
		currentItemModel.IsUnlock = true;
		currentItemModel.SetColor = "Unlock";
	}

	void OnMessageBoxResult(MessageBoxResult result)
	{
		MessageBoxManager.Instance.CloseCurrentMessagebox(true);
	}

	bool CanUnlockAsstes()
	{
		return true;
	}

	void SetGameAssetsCollectionView(ICollectionView value)
	{
		if(collectionView != null)
		{
			collectionView.Sort = null;
			collectionView.Filter = null;
		}
		collectionView = value;
		if(collectionView != null)
		{
			collectionView.Filter = FilterItem;
		}
		RefreshCollectionView();
	}

	void RefreshCollectionView()
	{
		if(collectionView != null)
		{
			collectionView.Refresh();
		}
	}

	bool FilterItem(object obj)
	{
		GameAsstesItemModel itemModel = obj as GameAsstesItemModel;
		bool visible = false;
		switch(currentState)
		{
		case GameAssetState.Building:
			if(itemModel.ItemState == ItemType.Building)
			{
				visible = true;
			}
			break;
		case GameAssetState.Car:
			if(itemModel.ItemState == ItemType.Car)
			{
				visible = true;
			}
			break;
		case GameAssetState.Plant:
			if(itemModel.ItemState == ItemType.Equipment)
			{
				visible = true;
			}
			break;
		case GameAssetState.People:
			if(itemModel.ItemState == ItemType.Person)
			{
				visible = true;
			}
			break;
		}
		return visible;
	}

	private class UnlockGPE
	{
		public string GPEID;
	}
}
