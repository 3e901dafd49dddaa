/*
 * Assigns a fixed numeric code to each message in four groups: requests to the network server, its
 * replies and pushes, game-service replies and pushes, and admin calls. Every member has an
 * explicit value, so reordering members keeps the codes the same, while changing a value changes
 * the code. Within each enum no two members share a value, and all values are below 65536.
 */
using Gravity;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Holds a member for every IServerNetworkServiceDesign method, under the same name.
    /// </summary>
    public enum ServerNetworkServiceMsgType
    {
        CreateAccount = 3795,
        Login = 47378,
        Logout = 56275,
        Reconnect = 50356,
        GetServerVersion = 8152,
        SetUsername = 24157,
        SetUserIcon = 36278,
        SetPlayerLevel = 27444,
        SetDeviceToken = 29208,
        SetPlatformInfo = 5729,
        GetAccountData = 49181,
        GetGameStateData = 49799,
        GetMailboxData = 16075,
        GetSocialData = 50008,
        ReadMail = 38304,
        ClaimMailReward = 11975,
        StartLadderTournament = 13395,
        GetLadderRank = 35230,
        GetLadderLeaderboard = 16623,
        GetNoticeboard = 3955,
        RedeemGift = 5964,
        SendServiceMail = 11426,
        GetPopup = 54145,
        DownloadCloudDocument = 1810,
        UploadCloudDocument = 16464,
        SyncCloudDocument = 2737,
    }

    /// <summary>
    /// Holds a member for every IClientNetworkService method, under the same name.
    /// </summary>
    public enum ClientNetworkServiceMsgType
    {
        ReplyCreateAccount = 39017,
        ReplyLogin = 60295,
        ReplyLogout = 46145,
        ReplyReconnect = 55608,
        ReplyGetServerVersion = 23190,
        ReplySetUsername = 38905,
        ReplySetUserIcon = 17426,
        ReplySetPlayerLevel = 55331,
        ReplySetDeviceToken = 49423,
        ReplySetPlatformInfo = 6290,
        PushAccountData = 47000,
        PushGameStateData = 29861,
        PushMailboxData = 18766,
        PushSocialData = 18156,
        PushSystemEvent = 58754,
        ReplyReadMail = 55693,
        ReplySendServiceMail = 8785,
        ReplyDownloadCloudDocument = 1391,
        ReplyUploadCloudDocument = 50946,
        ReplySyncCloudDocument = 15988,
    }

    /// <summary>
    /// Has one member per IClientService method, under the same name. The five account replies
    /// reuse the codes of the same-named members in ClientNetworkServiceMsgType; for example,
    /// ReplyLogin is 60295 in both.
    /// </summary>
    public enum ClientServiceMsgType
    {
        NotifyError = 12565,
        ReplyCreateAccount = 39017,
        ReplyLogin = 60295,
        ReplyLogout = 46145,
        ReplySetUsername = 38905,
        ReplySetUserIcon = 17426,
        PushPlayerData = 10033,
        PushInventoryData = 65508,
        PushStateData = 27345,
        ReplyGameOverSettlement = 14982,
        ReplyUnlockItems = 44173,
        ReplySelectPlayerAvatar = 31116,
        ReplyClaimNormalReward = 26179,
        ReplySetTutorialState = 19462,
        ReplyGetTutorialState = 17161,
        ReplySetTutorialFlag = 16462,
        ReplyGetTutorialFlag = 20314,
        ReplyChangePlayerFlag = 53863,
        ReplySoloGameOverSettlement = 17744,
        ReplyBattleRoyaleStatistic = 34078,
        ReplyClaimDailyReward = 3026,
        ReplyClaimTermlyReward = 318,
        ReplyRefreshTermlyState = 63914,
        ReplyRandomVirtualHead = 40935,
        ResetDailyMission = 23685,
        ClaimFreeTermlyAvatar = 24269,
        ReplyClaimMissionReward = 13011,
        ReplyOpenGachaBox = 60751,
        ReplySelectPlayerHeadLabel = 33769,
    }

    /// <summary>
    /// Three numbered admin calls, AdminRPC0 to AdminRPC2, each with its own explicit code.
    /// </summary>
    public enum ServerNetworkAdminServiceMsgType
    {
        AdminRPC0 = 13126,
        AdminRPC1 = 62343,
        AdminRPC2 = 62151,
    }
}
