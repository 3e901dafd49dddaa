/*
 * Runs a spinning prize wheel on a screen where the player opens a gacha box, either with a free
 * daily turn or by paying gold. Opening sends a request to the server, and the reply handler
 * stores the returned box data and switches the state machine from NomalState to LotteryState.
 * LotteryState picks a target angle inside the reward's category range, speeds the wheel up, slows
 * it onto the target, and on exit shows the reward message box. The message box callback then
 * resyncs gold from the player and clears gachaData, and that null check is how
 * LotteryState.OnExit tells a real spin from an empty one.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.DataBinding;
using System;
using Gravity.ColorRoad;

public class GachaBoxViewModel : BindableMonoBehaviour
{
	public const string BindName = "GachaBoxViewModel";

	public GameObject rotateGameObject;

	private GachaBoxCategory gachaBoxCategory;

	private HierarchicalStateMachine hsm;
	
	private GachaBoxData gachaData;

	private string categoryID;

	/// <summary>
	/// Degrees kept clear of each edge of a category's angle range, so the chosen stop point never
	/// sits on a border.
	/// </summary>
	public float targetAngleOffset = 3f;
	
	/// <summary>
	/// The sign sets the direction; with the default negative value the wheel turns toward smaller
	/// z angles, and the slow-down maths in LotteryState assumes that direction.
	/// </summary>
	public float gachaBoxMaxSpeed = -500f;

    public float achiveMaxSpeedTime = 1f;

	public float rotateTime = 3.5f;

	public AnimationCurve speedUpCurve;

	private long virtualGoldCount;

	public long VirtualGoldCount
	{
		get{return virtualGoldCount;}
		set
		{
            SetProperty(ref virtualGoldCount, value, "VirtualGoldCount");
		}
	}

	private Component gachaBoxComponent;

	public Component GachaBoxComponent
	{
		get{return gachaBoxComponent;}
		// The category is captured only the first time a changed component is set; later
		// components do not replace it.
		set
		{
			if(SetProperty(ref gachaBoxComponent, value, "GachaBoxComponent"))
			{
				if(gachaBoxCategory == null)
				{
					gachaBoxCategory = value.GetComponent<GachaBoxCategory>();
				}
			}
		}
	}

	public int GachaBoxPrice
	{
		get
		{
			return Config.gachaBoxCost;
		}
	}

	public int RemainFreeTimes
	{
		get
		{
            // Goes negative once the player's box count is above the daily allowance.
            return Config.dailyFreeGachaBoxTimes - PlayerCharacter.Instance.PlayerMsg.GachaBoxTimes;
		}
	}

	public bool FreeGachaBox
	{
		get
		{
			if(RemainFreeTimes > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public ICommand OpenGachaBoxCommand
	{
		get;
		set;
	}

	public ICommand BackCommand
	{
		get;
		set;
	}

	/// <summary>
	/// Awake sets the instance and OnDisable clears it, so it is looked up again by scene search
	/// only while it is null.
	/// </summary>
	public static GachaBoxViewModel Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(GachaBoxViewModel)) as GachaBoxViewModel;
				if (!instance)
				{
					Debug.Log("Can not find GachaBoxViewModel instance");
				}
			}
			return instance;
		}
	}

	private static GachaBoxViewModel instance;

	// Use this for initialization
	void Awake ()
	{
		instance = this;	
	}

	void Start () 
	{
		VirtualGoldCount = PlayerCharacter.Instance.Gold;
		InitHSM();
		OpenGachaBoxCommand = new RelayCommand(OpenGachaBox, CanOpenGachaBox);
		// Both commands share CanOpenGachaBox, so leaving and opening are blocked while the wheel
		// spins.
		BackCommand = new RelayCommand(()=>ScreenManagerEx.Instance.PopState(), CanOpenGachaBox);
		ClientService.Instance.ReplyOpenGachaBoxEvent += new Action<InventoryResult, string>(Instance_ReplyOpenGachaBoxEvent);
		// The first callback runs when the panel state is entered and refreshes the shown gold;
		// the second runs on leaving.
		ScreenManagerEx.Instance.RegisterStateEvent("GachaBoxPanel", ()=>
		{
			VirtualGoldCount = PlayerCharacter.Instance.Gold;
			MainMenuViewModel.Instance.OpenBanner();
		},
		()=>
		{
			MainMenuViewModel.Instance.CloseBanner();
		});
		BindingManager.Instance.AddSource(this, BindName);
	}
	
	// Update is called once per frame
	void Update () 
	{
		hsm.Update();
	}

	void OnDisable()
	{
		instance = null;
	}

	void OnDestroy()
	{
		ClientService.Instance.ReplyOpenGachaBoxEvent -= new Action<InventoryResult, string>(Instance_ReplyOpenGachaBoxEvent);
		BindingManager.Instance.RemoveSource(this);
	}

	/// <summary>
	/// Only a successful reply with a box ID and a known category starts a spin; not enough gold
	/// only shows a hint.
	/// </summary>
	void Instance_ReplyOpenGachaBoxEvent(InventoryResult result, string gachaBoxID)
	{
		if(result == InventoryResult.NotEnoughGold)
		{
			ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("NotEnoughGold"), false);
			return;
		}
		else if(result != InventoryResult.Success)
		{
			return;
		}

		if(string.IsNullOrEmpty(gachaBoxID))
		{
			return;
		}

		if(gachaBoxCategory == null)
		{
			return;
		}
		
		// The displayed gold is reduced locally only here; OnMessageBoxCallback later replaces it
		// with the player's real gold.
		if(RemainFreeTimes < 0)
		{
			VirtualGoldCount -= Config.gachaBoxCost;
		}

		// Must be set before BegainGachaBox, which reads its ItemID, and before
		// LotteryState.OnExit, which reads its reward.
		gachaData = GameDataSet.Instance.GetGachaBoxData(gachaBoxID);
		BegainGachaBox();
	}

	void LoadGachaBoxAd()
	{
		AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.GachaBox);
		if(!GachaBoxAdAvailable())
		{
			ToastViewModel.Instance.ShowText("加载广告失败", false);
			return;
		}
		
		// On a successful ad, the player gets the currency reward box, the reward amount is
		// claimed on the server, and a rewarded video also counts toward an objective.
		AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (res)=>
		{
			if (res == AdsResult.Success)
			{
				MessageBoxManager.MessageBoxArgs mbArgs = new MessageBoxManager.MessageBoxArgs()
				{
					count = gachaData.Reward.Amount.ToString(),
					frameBgName = "Currency",
					resultCallback = OnMessageBoxCallback,
				};
				MessageBoxManager.Instance.Open("MissionRewardMessageBox", mbArgs);
				
				// 发送领取奖励协议
				ClientService.Instance.ServerService.ClaimReward(string.Empty, ItemType.Currency, gachaData.Reward.Amount);
				if (adData.ItemAdsType == AdsType.RewardedVideo)
				{
					ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
				}
			}
		});
	}

	void BegainGachaBox()
	{
		// Must be stored before entering LotteryState, because LotteryState.OnEnter uses it to
		// pick the target angle.
		categoryID = GameDataSet.Instance.GetGachaBoxData(gachaData.ItemID).CategoryID;
		hsm.ChangeState("LotteryState", true);
	}

	void InitHSM()
	{
		hsm = new HierarchicalStateMachine(false, gameObject);
		List<IState> states = new List<IState>();
		states.Add(new NomalState(this, hsm));
		states.Add(new LotteryState(this, hsm));
		hsm.Init(states, "NomalState");
	}

	/// <summary>
	/// Opening requires a rewarded video to be available. Within the free allowance, the request
	/// goes out with no gold check.
	/// </summary>
	void OpenGachaBox()
	{
		if(!GachaBoxAdAvailable())
		{
			ToastViewModel.Instance.ShowText("加载失败", false);
			return;
		}

		if(PlayerCharacter.Instance.PlayerMsg.GachaBoxTimes < Config.dailyFreeGachaBoxTimes)
		{
			ClientService.Instance.ServerService.OpenGachaBox();
		}
		else
		{
			if(PlayerCharacter.Instance.Gold < Config.gachaBoxCost)
			{
				ToastViewModel.Instance.ShowText(GameDataSet.Instance.GetHintText("NotEnoughGold"), false);
				return;
			}
			ClientService.Instance.ServerService.OpenGachaBox();
		}
	}

	bool CanOpenGachaBox()
	{
		if(hsm.CurrentStateName != "LotteryState")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs after any reward box. Clearing gachaData means a later exit from LotteryState without a
	/// new server reply shows no reward.
	/// </summary>
	void OnMessageBoxCallback(MessageBoxResult result)
	{
		if (result == MessageBoxResult.Yes)
		{
			MessageBoxManager.Instance.CloseCurrentMessagebox(true);
		}

		VirtualGoldCount = PlayerCharacter.Instance.Gold;
		NotifyAllPropertiesChanged();
		gachaData = null;
	}

	public bool GachaBoxAdAvailable()
	{
		AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.GachaBox);
		if(!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
		{
			return false;
		}

		return true;
	}

	private class NomalState : State<GachaBoxViewModel>
	{
		public NomalState(GachaBoxViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
		}
	}

	/// <summary>
	/// Runs a spin in three phases: speed-up for rotateTime, slow-down proportional to the angle
	/// left, then a half-second pause before returning to NomalState.
	/// </summary>
	private class LotteryState : State<GachaBoxViewModel>
	{
		private Vector3 targetAngle;
		private float speed;
		private float speedUpTimer;

		private Timer rotateTimer;
		private bool speedDown;
		private float totalAngle;
		private float delayTime;
		private bool startDelay;

		/// <summary>
		/// The timer length is read once here, so later changes to rotateTime do not change the
		/// spin time.
		/// </summary>
		public LotteryState(GachaBoxViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
			rotateTimer = new Timer(owner.rotateTime, false);
		}

		/// <summary>
		/// The state object is reused for every spin, so all per-spin fields are reset here.
		/// </summary>
		public override void OnEnter ()
		{
			base.OnEnter ();
			speedUpTimer = 0;
			rotateTimer.Reset();
			speedDown = false;
			delayTime = 0;
			startDelay = false;

			// The test flag replaces the random target with testTargetZAngle.
			if(owner.testLottery)
			{
				targetAngle = owner.rotateGameObject.transform.rotation.eulerAngles;
				targetAngle.z = owner.testTargetZAngle;
			}
			else
			{
				RandomAngle();
			}
		}
		
		public override void OnUpdate ()
		{
			base.OnUpdate ();
			if(!startDelay)
				UpdateRotate();
			else
			{
				delayTime += Time.deltaTime;
				if(delayTime > 0.5f)
				{
					hsm.ChangeState("NomalState", true);
				}
			}
		}

		/// <summary>
		/// Shows the reward when the state machine leaves this state, which happens after the
		/// half-second pause.
		/// </summary>
		public override void OnExit ()
		{
			base.OnExit ();
			if(owner.gachaData == null)
			{
				return;
			}

			if(owner.gachaData.Reward.ItemType == ItemType.Advertisement)
			{
				AdGachaReward();
			}
			else
			{
				NomalGachaReward();
			}
		}

		private void NomalGachaReward()
		{
			if(owner.gachaData.Reward.ItemType == ItemType.Currency)
			{
				MessageBoxManager.MessageBoxArgs mbArgs = new MessageBoxManager.MessageBoxArgs()
				{
					count = owner.gachaData.Reward.Amount.ToString(),
					frameBgName = "Currency",
					resultCallback = owner.OnMessageBoxCallback,
				};
				MessageBoxManager.Instance.Open("MissionRewardMessageBox", mbArgs);
				return;
			}
			string frameBgName = string.Empty;
			AvatarData propData = null;
			if(owner.gachaData.Reward.ItemType == ItemType.Avatar)
			{
				frameBgName = "Avatar";
				propData = GameDataSet.Instance.GetAvatarData(owner.gachaData.Reward.ItemID);
			}
			else if(owner.gachaData.Reward.ItemType == ItemType.HeadLabel)
			{
				frameBgName = "HeadLabel";
				propData = GameDataSet.Instance.GetHeadLabelData(owner.gachaData.Reward.ItemID);
			}
			
			MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs()
			{
				iconObjectName = propData.ModelName,
				iconName = propData.ItemName,
				frameBgName = frameBgName,
				resultCallback = owner.OnMessageBoxCallback,
			};
			MessageBoxManager.Instance.Open("MissionRewardMessageBox", args);
		}

		private void AdGachaReward()
		{
			owner.LoadGachaBoxAd();
		}

		/// <summary>
		/// Once the timer ends, the remaining angle is checked on each frame until it is at least
		/// 180 degrees. Example: current 100, target 50 gives 50, so the wheel keeps spinning at
		/// full speed; after it passes 50 the value wraps to about 359 and slowing starts.
		/// </summary>
		private void UpdateRotate()
		{
			rotateTimer.Update();
			if(rotateTimer.IsEnd && !speedDown)
			{
				float curZAngle = owner.rotateGameObject.transform.rotation.eulerAngles.z;
				float targetZAngle = targetAngle.z;

				if(curZAngle < 0)
				{
					curZAngle += 360;
				}
				// The angle still to turn, the wheel turning towards smaller angles.
				float diff = curZAngle - targetZAngle;
				if(diff < 0)
				{
					diff += 360;
				}
				// Slows down over at least half a turn, so the wheel does not pass the target.
				speedDown = diff >= 180f;
				// Stored as the 100% mark for the linear slow-down below.
				totalAngle = diff;
			}

			// Speed follows speedUpCurve over achiveMaxSpeedTime seconds. With the defaults, a
			// curve value of 0.5 gives -250 degrees per second.
			if(!speedDown)
			{
				speedUpTimer += Time.deltaTime;
				speed = owner.gachaBoxMaxSpeed * owner.speedUpCurve.Evaluate(speedUpTimer / owner.achiveMaxSpeedTime);
				owner.rotateGameObject.transform.rotation *= Quaternion.Euler(0f, 0f, speed * Time.deltaTime);
			}
			else
			{
				float curZAngle = owner.rotateGameObject.transform.rotation.eulerAngles.z;
				float targetZAngle = targetAngle.z;
				if(curZAngle < 0)
				{
					curZAngle += 360;
				}
				float diff = curZAngle - targetZAngle;
				if(diff < 0)
				{
					diff += 360;
				}
				// The speed never reaches zero on its own, so the spin ends once it is within 3
				// degrees of the target.
				if(diff < 3f)
				{
					startDelay = true;
				}
				if(!startDelay)
				{
					// Speed scales with the angle left. Example: 180 of 360 left gives -500 × 0.5
					// = -250 degrees per second.
					speed = owner.gachaBoxMaxSpeed * (diff / totalAngle);
					owner.rotateGameObject.transform.rotation *= Quaternion.Euler(0f, 0f, speed * Time.deltaTime);
				}
			}

			float angle = owner.rotateGameObject.transform.rotation.eulerAngles.z;
			if(angle < 0)
			{
				angle += 360;
			}
			UpdateCatogeryEffect(angle);
		}

		/// <summary>
		/// Picks one of the category's angle ranges uniformly, then a point inside it. If no config
		/// matches categoryID, targetAngle keeps its previous value.
		/// </summary>
		private void RandomAngle()
		{
			GachaBoxCategory.CategoryConfig categoryConfig = null;
			foreach(var config in owner.gachaBoxCategory.categoryConfig)
			{
				if(config.categoryID == owner.categoryID)
				{
					categoryConfig = config;
					break;
				}
			}

			if(categoryConfig == null)
			{
				Debug.LogErrorFormat("categoryID error", owner.gameObject);
				return;
			}

			int index = UnityEngine.Random.Range(0, categoryConfig.angleConfig.Count);
			GachaBoxCategory.CategoryAngleConfig angleConfig = categoryConfig.angleConfig[index];
			// Example: range (30, 90) with offset 3 gives a target between 33 and 87.
			float newAngle = UnityEngine.Random.Range(angleConfig.angleRange.x + owner.targetAngleOffset, angleConfig.angleRange.y - owner.targetAngleOffset);
			
			targetAngle = owner.rotateGameObject.transform.rotation.eulerAngles;
			targetAngle.z = newAngle;
		}

		private void UpdateCatogeryEffect(float angle)
		{
			owner.gachaBoxCategory.UpdateEffect(angle);
		}
	}

	[ContextMenu("TestLotteryState")]
	public void TestLotteryStateAction()
	{
		hsm.ChangeState("LotteryState", true);
	}

	[ContextMenu("EnterMessageBox")]
	public void TestEnterMessageBox()
	{
		ScreenManagerEx.Instance.PushState("GachaBoxPanel");
	}

	/// <summary>
	/// Used only by LotteryState.OnEnter to force the stop angle.
	/// </summary>
	public bool testLottery;
	public float testTargetZAngle;
}
