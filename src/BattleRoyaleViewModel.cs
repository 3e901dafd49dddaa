/*
 * Holds the battle-royale round's bindable UI state: kill banners, the end-of-round rank, gold and
 * experience rewards, and the double-reward ad flow. Each property setter goes through SetProperty
 * so bound views refresh. The object registers itself with the BindingManager in Start and removes
 * itself on destroy. A static Instance lets robots and other scene code reach it, and
 * GetCurrentAttackWeight turns elapsed round time into a 0 to 1 weight that robots read.
 * OnEnterRoyaleStatistic is the end-of-round entry point: it fixes the rank, looks up rewards,
 * reports to the server and opens the result menu, after which the DoubleReward command can grant
 * the bonus once.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleRoyaleViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Seconds after Awake at which the attack weight reaches 1; see GetCurrentAttackWeight.
    /// </summary>
    public float battleRoyaleTime = 150f;
    /// <summary>
    /// Seconds a kill banner stays visible before DelayCloseKillInfo hides it.
    /// </summary>
    public float killInfoDuration = 2f;

    /// <summary>
    /// Pool for GetRandomTopHint, shown as the kill info when OnEnterRoyaleStatistic is given an
    /// override rank of 1.
    /// </summary>
    public static string[] RankTopHint = new string[]
    {
        "只问一句,还有谁?",
        "天天吃鸡,天天开心!"
    };

    /// <summary>
    /// Fired with true by ConfirmDoubleReward and exposed to bound views through FlyTrigger.
    /// </summary>
    private BooleanEvent flyTrigger = new BooleanEvent();
    private bool enableKillInfo = false;

    /// <summary>
    /// The running DelayCloseKillInfo coroutine, kept so a new banner can stop the old timer
    /// instead of being hidden early by it.
    /// </summary>
    private Coroutine viewTask;

    public int HoleCount
    {
        get => holeCount;
        set
        {
            SetProperty(ref holeCount, value);
        }
    }

    public bool EnableBattleKill
    {
        get => enableBattleKill;
        set
        {
            SetProperty(ref enableBattleKill, value);
        }
    }
    public string BattleKillInfo
    {
        get => battleKillInfo;
        set
        {
            SetProperty(ref battleKillInfo, value);
        }
    }

    public string KillerHeadIcon
    {
        get => killerHeadIcon;
        set
        {
            SetProperty(ref killerHeadIcon, value);
        }
    }

    public string KilledHeadIcon
    {
        get => killedHeadIcon;
        set
        {
            SetProperty(ref killedHeadIcon, value);
        }
    }

    public bool KillerIsFlagHead
    {
        get => killerIsFlagHead;
        set
        {
            SetProperty(ref killerIsFlagHead, value);
        }
    }

    public bool KilledIsFlagHead
    {
        get => killedIsFlagHead;
        set
        {
            SetProperty(ref killedIsFlagHead, value);
        }
    }

    public bool KillerIsTornado
    {
        get => killerIsTornado;
        set
        {
            SetProperty(ref killerIsTornado, value);
        }
    }

    public bool KilledIsTornado
    {
        get => killedIsTornado;
        set
        {
            SetProperty(ref killedIsTornado, value);
        }
    }

    /// <summary>
    /// Has no backing field, so OnEnterRoyaleStatistic raises its change notice by name after Rank
    /// changes. First place is wrapped in a green color tag, every other rank in white.
    /// </summary>
    public string RankInfo
    {
        get
        {
            if (rank == 1)
            {
                return string.Format("<color=#00FF00>{0}</color>", rank); ;
            }
            return string.Format("<color=#FFFFFF>{0}</color>", rank);
        }
    }

    public string KillInfo
    {
        get => killInfo;
        set
        {
            SetProperty(ref killInfo, value);
        }
    }

    public int GoldCount
    {
        get => goldCount;
        set
        {
            SetProperty(ref goldCount, value);
        }
    }

    public int ExpCount
    {
        get => expCount;
        set
        {
            SetProperty(ref expCount, value);
        }
    }

    public int Rank
    {
        get => rank;
        set
        {
            SetProperty(ref rank, value);
        }
    }

    public BooleanEvent FlyTrigger
    {
        get => flyTrigger;
        set
        {
            SetProperty(ref flyTrigger, value);
        }
    }

    public bool DoubleRewardClaim
    {
        get => doubleRewardClaim;
        set
        {
            SetProperty(ref doubleRewardClaim, value);
        }
    }

    /// <summary>
    /// True for ranks 1 to 3, and also for 0 while no rank has been set; being derived, its change
    /// is raised by name in OnEnterRoyaleStatistic.
    /// </summary>
    public bool ShowSettleFX => Rank <= 3;

    public ICommand DoubleReward { get; private set; }
    public ICommand ExitGame { get; private set; }

    private const string tag = "BattleRoyaleViewModel";

    private static BattleRoyaleViewModel instance = null;

    /// <summary>
    /// Falls back to a scene search when the cached reference is empty or destroyed, covering
    /// callers that run before Awake or after OnDisable cleared it; logs and returns null when no
    /// instance exists.
    /// </summary>
    public static BattleRoyaleViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(BattleRoyaleViewModel)) as BattleRoyaleViewModel;
                if (!instance)
                {
                    Debug.Log("Can not find " + tag + " instance");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // Awake resets the singleton, the round clock and the count of robots hunting the player
        // (robots frozen or removed mid-hunt never give theirs back). The attack weight is measured
        // from this scene object's creation.
        instance = this;
        this.startTime = Time.time;
        BattleRoyaleRobot.nbTargetPlayer = 0;
    }

    void OnDisable()
    {
        // Clearing here makes the next Instance access search the scene again.
        instance = null;
    }

    /// <summary>
    /// Time.time at Awake; the zero point for GetCurrentAttackWeight.
    /// </summary>
    private float startTime;

    private bool doubleRewardClaim;
    private int rank;
    private int goldCount;
    private int expCount;

    private string killInfo;
    private string battleKillInfo;
    private bool enableBattleKill;
    private int holeCount;
    private string killerHeadIcon;
    private string killedHeadIcon;
    private bool killerIsFlagHead;
    private bool killedIsFlagHead;
    private bool killerIsTornado;
    private bool killedIsTornado;

    // Use this for initialization
    void Start()
    {
        // Both commands are created before this object is added as a binding source below.
        DoubleReward = new RelayCommand(DoubleRewardAction);
        ExitGame = new RelayCommand(() =>
        {
            SceneLoaderManager.LoadScene("MainMenu");
        });

        BindingManager.Instance.AddSource(this, "BattleRoyaleViewModel");
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    /// <summary>
    /// Claims the double reward at most once. It returns at once if already claimed, which
    /// OnEnterRoyaleStatistic also forces when no reward video is ready. Otherwise it shows the
    /// Revive-category ad and, only on a Finished result, sends analytics, credits the
    /// rewarded-video objective for a RewardedVideo ad, confirms the reward and sets the flag. Any
    /// other result leaves the flag clear so the player can try again.
    /// </summary>
    private void DoubleRewardAction()
    {
        if (doubleRewardClaim)
        {
            return;
        }

        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);

        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, result =>
        {
            if (result == AdsResult.Finished)
            {
                AnalyticsManager.Instance.SendEvent("DoubleRewardAD");
                if (adData.ItemAdsType == AdsType.RewardedVideo)
                {
                    ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
                }

                ConfirmDoubleReward();
                DoubleRewardClaim = true;
            }
        });
    }

    /// <summary>
    /// Plays the fly effect and reports the rank with true as the second argument, where
    /// OnEnterRoyaleStatistic reports it with false.
    /// </summary>
    private void ConfirmDoubleReward()
    {
        FlyTrigger.Invoke(true);
        ClientService.Instance.ServerService.BattleRoyaleStatistic(rank, true);
    }

    IEnumerator DelayCloseKillInfo()
    {
        yield return new WaitForSeconds(killInfoDuration);
        this.EnableBattleKill = false;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so index runs from 0 to Length-1,
    /// here 0 or 1.
    /// </summary>
    public static string GetRandomTopHint()
    {
        int index = Random.Range(0, RankTopHint.Length);
        return RankTopHint[index];
    }

    /// <summary>
    /// Ramps linearly from 0 at Awake to 1 at battleRoyaleTime, then stays at 1. With the default
    /// 150 s, 75 s in gives 75 / 150 = 0.5, and 200 s gives min(1, 1.33) = 1.
    /// </summary>
    public float GetCurrentAttackWeight()
    {
        float timePassed = Time.time - startTime;
        return Mathf.Min(1f, timePassed / battleRoyaleTime);
    }

    /// <summary>
    /// Stopping the previous timer first means each new kill restarts the full killInfoDuration
    /// instead of being cut short by an earlier banner's coroutine.
    /// </summary>
    public void ShowKillInfo(string killer, string killed)
    {
        if(viewTask != null)
        {
            StopCoroutine(viewTask);
        }
        this.BattleKillInfo = string.Format("{0}<color=white>吞食了</color>{1}", killer, killed);
        this.EnableBattleKill = true;

        viewTask = StartCoroutine(DelayCloseKillInfo());
    }

    /// <summary>
    /// Same banner timing as ShowKillInfo, but fills the head-icon fields; BattleKillInfo keeps
    /// whatever it last held.
    /// </summary>
    public void ShowKillHeadInfo(string killer, string killed, bool killerIsFlagHead, bool killedIsFlagHead, bool killerIsTornado, bool killedIsTornado)
    {
        if (viewTask != null)
        {
            StopCoroutine(viewTask);
        }
        this.KillerHeadIcon = killer;
        this.KilledHeadIcon = killed;
        this.KillerIsFlagHead = killerIsFlagHead;
        this.KilledIsFlagHead = killedIsFlagHead;
        this.KillerIsTornado = killerIsTornado;
        this.KilledIsTornado = killedIsTornado;

        this.EnableBattleKill = true;

        viewTask = StartCoroutine(DelayCloseKillInfo());
    }

    /// <summary>
    /// A nonzero overrideRank is used as given; otherwise the rank is the count of holes in
    /// holesContainer at this moment and killInfo is shown. An override of 1 shows a random top
    /// hint, while any other override leaves KillInfo as it was and ignores the killInfo argument.
    /// </summary>
    public void OnEnterRoyaleStatistic(string killInfo, int overrideRank = 0)
    {
        AdvertisementItem royaleAD = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);

        // Marking the reward as claimed when no reward video is ready makes DoubleRewardAction do
        // nothing.
        DoubleRewardClaim = !AdvertisementManager.Instance.IsRewardVideoAvailable(royaleAD.AdSceneID);

        if (overrideRank != 0)
        {
            this.Rank = overrideRank;
            if(rank == 1)
            {
                this.KillInfo = GetRandomTopHint();
            }
        }
        else
        {
            this.Rank = LevelItemManager.Instance.holesContainer.Count;
            this.KillInfo = killInfo;
        }

        NotifyPropertyChanged("RankInfo");

        Dictionary<int, GameRewardData> dataDictionary = GameDataSet.Instance.royaleRewardDataDictionary;

        // A rank with no reward entry keeps the GoldCount and ExpCount already on this object,
        // zero unless an earlier call set them.
        if (dataDictionary.ContainsKey(rank))
        {
            GameRewardData gameRewardData = dataDictionary[rank];
            GoldCount = gameRewardData.CurrencyReward;
            ExpCount = gameRewardData.ExperienceReward;
        }

        // Sends the values resolved just above, so it must stay after the reward lookup.
        RewardGetter.Instance.SetRankRewardInfo(1, ExpCount, GoldCount);
        ClientService.Instance.ServerService.BattleRoyaleStatistic(rank, false);
        NotifyPropertyChanged("ShowSettleFX");
        ScoreViewModel.Instance.UpdateSettleObjectState(LevelMode.BattleRoyale, Rank);

        AdvertisementItem levelFailAD = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.LevelFail);

        // When a level-fail ad is available, the result menu opens once that ad ends, however it
        // ends.
        if (AdvertisementManager.Instance.IsRewardVideoAvailable(levelFailAD.AdSceneID))
        {
            AdvertisementManager.Instance.Show(levelFailAD.AdSceneID, levelFailAD.ItemAdsType, result =>
            {
                MessageBoxManager.Instance.Open(
                    "RoyaleStatisticMenu",
                    ScreenPanelsContainer.DummyMsgBoxArgs
                );
            });
        }
        else
        {
            MessageBoxManager.Instance.Open(
                "RoyaleStatisticMenu",
                ScreenPanelsContainer.DummyMsgBoxArgs
            );
        }
    }
}
