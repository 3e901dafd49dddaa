/*
 * Lists the outcome codes that service replies carry, plus the small state and kind enums that go
 * with them, grouped by feature. Every enum here whose name ends in Result puts Success first, so
 * Success is 0 and a zeroed or default result reads as success. Most members take implicit values
 * from zero in declared order, so inserting a member shifts the value of every member after it.
 */
namespace Gravity.ColorRoad
{
    #region System

    /// <summary>
    /// None is 0, so a default ServerError means no error; IClientService.NotifyError receives this
    /// type.
    /// </summary>
    public enum ServerError
    {
        None,
        InvalidSession,
    }

    #endregion

    #region Login

    public enum LoginType
    {
        DeviceID,
        GameAccount,
    }

    public enum DevicePlatform
    {
        Android,
        iOS,
    }

    /// <summary>
    /// Reported by ReplyLogin, ReplyLogout and ReplyReconnect in IClientNetworkService.
    /// </summary>
    public enum LoginResult
    {
        Success,
        InvalidArgument,
        AccountNotExists,
        AccountPasswordNotMatch,
        InvalidLoginToken,
    }

    /// <summary>
    /// Carried by account replies such as ReplyCreateAccount, ReplySetUsername and
    /// ReplySetDeviceToken.
    /// </summary>
    public enum AccountResult
    {
        Success,
        InvalidArgument,
        InvalidAccountID,
        InvalidAccountPassword,
        AccountAlreadyExists,
        InvalidUsername,
        InvalidIcon,
        InvalidDeviceToken,
        InvalidPlatform,
        InvalidChannelID,
        InvalidPlatformInfo,
        NeedOnline
    }

    #endregion

    #region GameState

    /// <summary>
    /// The same attribute marks HeartResult, InventoryResult and KPIType.
    /// </summary>
    [ExcelSerializer.IgnoreEnumValidation]
    public enum LevelResult
    {
        Success,
        InvalidLevelID,
        InvalidCount,
        LockedLevelChapter,
        LockedLevel,
        NotEnoughChallengeCount,
        NotEnoughHeart,
        NotEnoughStarNumber,
        NotEnoughLevelTicket,
        NotStarted,
        ChallengeCountReachMax,
        ResetChallengeCountReachUpperLimit,
        ALreadyUnlockChapter,
        InvalidChapterID,
        NotEnoughGold,
        NotEnoughRuble,
        NotUsePayForUnlock
    }

    /// <summary>
    /// Values are explicit and None is 3, not 0, so a default GameLevelModeType is StoryMode rather
    /// than None.
    /// </summary>
    public enum GameLevelModeType
    {
        StoryMode = 0,
        EndlessMode =1,
        TutorialModel=2,
        None=3,
    }

    [ExcelSerializer.IgnoreEnumValidation]
    public enum HeartResult
    {
        Success,
        InvalidShopItem,
        InvalidItemID,
        InvalidAmount,
        NotEnoughGold,
        NotEnoughRuble,
        NotEnoughHeart,
        ReachMaxContainerCapacity,
        ReachHeartDailyBuyMaxNumber,
        ReachContainerDailyBuyMaxNumber
    }

    /// <summary>
    /// Carried by ReplySetPlayerLevel in the network client interfaces.
    /// </summary>
    public enum GameStateResult
    {
        Success,
        Failed,
        InvalidPlayerLevel
    }

    #endregion

    #region Player

    /// <summary>
    /// None is 0. The other kinds pair with an item ID in IItemData and in the UnlockItems,
    /// ClaimTermlyReward and ClaimReward requests.
    /// </summary>
    public enum ItemType
    {
        None,
        Currency,       //货币
        Avatar,         //头像
        SceneAssets,    //场景物件
        GameScene,      //游戏场景
        Building,       //建筑
        Equipment,      //装备
        Car,            //车
        Person,         //人
        HeadLabel,      //头饰
        Advertisement,  //广告（用于特殊光效）
    }

    #endregion

    #region Weapon

    /// <summary>
    /// Carried by many item replies in IClientService, such as ReplyUnlockItems, ReplyOpenGachaBox
    /// and ReplyClaimNormalReward.
    /// </summary>
    [ExcelSerializer.IgnoreEnumValidation]
    public enum InventoryResult
    {
        Success,
        InvalidInstanceID,
        InvalidItemType,
        InvalidItemID,
        InvalidAmount,
        InvalidPayment,
        InvalidWeaponID,
        InvalidFragmentID,
        NotEnoughGold,
        NotEnoughRuble,
        NotEnoughFragment,
        NeedStarUpgrade,
        AlreadyBought,
        ReachItemMaxCount,
        ReachMaxLevel,
        ReachMaxStarLevel,
        NeedOnline,
        PurchaseFailed,
        PurchaseCanceled,
        NotEnoughDurability,
        NotEnoughTalent,
        NotEnoughSoul,
        PreviousNotArchieved,
        NotEnoughSkillCount,
        MaxCaimedTimes,
        CountDownTimeNotReach
    }

    #endregion

    #region Revive

    public enum ReviveResult
    {
        Success,
        NotEnoughGold,
        NotEnoughRuble,
        NotEnoughSoul,
        Fail
    }

    #endregion

    #region Payment

    public enum PurchaseResult
    {
        Success,
        Failed
    }

    public enum PrivilegeResult
    {
        Success,
        AlreadyBought,
        AlreadyClaimed,
        NotEnoughPrice,
        NotPurchased,
        InvalidRefID,
    }

    public enum MonthCardRewardResult
    {
        Success,
        AlreadyClaimed,
        NoMonthCard,
        NeedOnline,
        Timeout,
    }

    #endregion

    #region Ladder Ranking

    public enum LadderTournamentResult
    {
        Success,
        Failed,
        InvalidToken,
        NoScore,
    }

    /// <summary>
    /// Values run from Bronze5 as 0 in steps of one, and each tier's 5 to 1 take five values. So
    /// Gold5 is 10, Gold3 is 12, Master1 is 29 and Ace is 30. A higher value always means a group
    /// later in this list.
    /// </summary>
    public enum LadderTournamentGroup
    {
        Bronze5,
        Bronze4,
        Bronze3,
        Bronze2,
        Bronze1,
        Silver5,
        Silver4,
        Silver3,
        Silver2,
        Silver1,
        Gold5,
        Gold4,
        Gold3,
        Gold2,
        Gold1,
        Platinum5,
        Platinum4,
        Platinum3,
        Platinum2,
        Platinum1,
        Diamond5,
        Diamond4,
        Diamond3,
        Diamond2,
        Diamond1,
        Master5,
        Master4,
        Master3,
        Master2,
        Master1,
        Ace,
    }

    public enum LadderGroupUpResult
    {
        Success,
        Failed,
    }

    public enum RankResult
    {
        Success,
        InvalidScore,
        InvalidRankIndex,
        InvalidLevelScore,
        InvalidLevelScoreMessage,
    }

    #endregion

    #region Mission

    /// <summary>
    /// Mission.OnComplete moves a message from Uncompleted to Completed; Claimed comes next in the
    /// declared order, but Mission never sets it.
    /// </summary>
    public enum MissionState
    {
        Uncompleted,
        Completed,
        Claimed
    }

    /// <summary>
    /// Reported by ReplyClaimMissionReward and the tutorial setter replies. UncompletedMission and
    /// AlreadyClaimed line up with the Uncompleted and Claimed states of MissionState.
    /// </summary>
    public enum MissionResult
    {
        Success,
        InvalidMissionID,
        UncompletedMission,
        AlreadyClaimed,
        NeedOnline,
    }

    #endregion

    #region CloudStorage

    /// <summary>
    /// This result is documents or files result. 6/3/2018
    /// </summary>
    public enum CloudStorageResult
    {
        /// <summary>
        /// Reported by the download, upload and sync cloud document replies.
        /// </summary>
        Success,
        InvalidArgument,
        InvalidHash,
        InvalidVersion,
        InvalidPatch,
    }

    #endregion

    #region Result of daily reward.

    /// <summary>
    /// Carried by ReplyClaimDailyReward together with a RewardReplyMessage.
    /// </summary>
    public enum DailyRewardResult
    {
        Success,
        AlreadyClaimed,
        SignBroken,
        TypeBSuccess,
        NeedOnline,
        AlreadyGainedAvatar,
    }

    /// <summary>
    /// None is 0, so a default reward state is neither claimed nor out of date.
    /// </summary>
    public enum DailyRewardState
    {
        None,
        AlreadyClaimed,
        OutOfDate,
    }

    public enum DailyRewardType
    {
        Nomal,
        Avatar,
        HeadLabel,
    }

    public enum GrowthItemType
    {
        None,
        Role,
        Weapon,
        Equipment,
        Pet,
    }

    #endregion

    #region Gift

    public enum GiftResult
    {
        Success,
        InvalidCode,
        ExpiredCode,
        AlreadyRedeemed,
        NeedOnline
    }

    #endregion

    #region Notice Board

    public enum NoticeboardResult
    {
        Success,
        InvalidChannelID,
    }

    /// <summary>
    /// RichText is 0, and MailContentType declares the same three members in the same order, so
    /// their values match.
    /// </summary>
    public enum NoticeboardContentType
    {
        RichText,
        Html,
        URL,
    }

    #endregion

    #region Mail

    public enum MailResult
    {
        Success,
        InvalidMailID,
    }

    public enum MailType
    {
        System,
        User,
    }

    public enum MailContentType
    {
        RichText,
        Html,
        URL,
    }

    /// <summary>
    /// Never is 0, so a default MailExpireType is Never.
    /// </summary>
    public enum MailExpireType
    {
        Never,
        AfterSend,
        SpecifiedDateTime
    }

    /// <summary>
    /// States run Unread, Read and RewardClaimed as 0, 1 and 2.
    /// </summary>
    public enum MailState
    {
        Unread,
        Read,
        RewardClaimed,
    }

    /// <summary>
    /// Success is the only member, so every named value of this type is success.
    /// </summary>
    public enum ServiceMailResult
    {
        Success,
    }

    #endregion

    #region Friend

    public enum FriendResult
    {
        Success,
        Failed,
        InvalidFriendID,
        InvalidNotificationID,
        InvalidNotificationState,
        AlreadyBeenFriends
    }

    /// <summary>
    /// None is 0 and comes before the received, accepted, rejected and deleted states.
    /// </summary>
    public enum FriendNotificationState
    {
        None,
        Received,
        Accepted,
        Rejected,
        Deleted,
    }

    #endregion

    #region Popup

    public enum PopupBuyButtonType
    {
        Normal,     //By money normal.
        Cheat,      //By simulation channels, directly return the success message.
    }

    public enum PopupBuyButtonText
    {
        Normal,
        Claim,
    }

    public enum PopupCloseButtonType
    {
        Normal,
        Dim,
    }

    public enum PopupResult
    {
        Success,
        InvalidChannelID,
    }

    public enum ReplyPopupResult
    {
        Success,
        Failed,
        AlreadyPay
    }

    public enum PopupCondition
    {
        None,
        ClearLevelSuccess,
        EnterRole,
        EnterPet,
        EnterWeapon,
        Other,
    }

    #endregion

    #region Gacha Box

    public enum GachaboxResult
    {
        Success,
        InvalidGachaboxType,
        InvalidItemType,
        InvalidItemID,
        InvalidAmount,
        NotEnoughGold,
        NotEnoughRuble,
        NeedOnline,
        AlreadyCountdown,
        OtherItemCountdown,
        AlreadyCountdownComplete,
    }

    #endregion

    /// <summary>
    /// Success sits on the brace line but is still the first member and equal to 0.
    /// </summary>
    public enum RemoveItemNewFlagResult
    { Success,
        InvalidID,
        InvalidType
    }

    /// <summary>
    /// Carried by ReplySelectPlayerAvatar, ReplyChangePlayerFlag and ReplySelectPlayerHeadLabel in
    /// IClientService.
    /// </summary>
    public enum SelectionResult
    {
       Success,
       InvalidID,
       InvalidSlot,
       InvalidWeapon,
       FeatureLocked,
       AlreadySelected,
       InvalidType,
       NotMatch,
       CountNotEnough,
    }

    public enum PutQuestionResult
    {
        Success,
        NoQuestion,
        InvalidID,
    }

}
