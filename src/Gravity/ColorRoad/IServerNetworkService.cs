/*
 * Declares the 24 requests a client can send to the network server, each taking the data it needs
 * or nothing. Each has a same-named member in ServerNetworkServiceMsgType. That enum also lists
 * StartLadderTournament and GetLadderLeaderboard, which only IServerNetworkServiceDesign declares.
 */
using Gravity;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Request from client to server
    /// </summary>
    public interface IServerNetworkService
    {
        void CreateAccount(AccountArgs args);
        void Login(AccountArgs args);
        void Logout();
        void Reconnect(ReconnectArgs args);
        void GetServerVersion();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void SetPlayerLevel(int level);
        void SetDeviceToken(string deviceToken);
        void SetPlatformInfo(PlatformInfo info);
        void GetAccountData();
        void GetGameStateData();
        void GetMailboxData();
        void GetSocialData();
        void ReadMail(int mailID);
        void ClaimMailReward(int mailID);
        void GetLadderRank();
        void GetNoticeboard();
        void RedeemGift(string code);
        void SendServiceMail(ServiceMailMessage mail);
        void GetPopup();

        void DownloadCloudDocument();
        void UploadCloudDocument(CloudDocumentPackage package);
        /// <summary>
        /// Sync sends a CloudPatchPackage, while upload sends a whole CloudDocumentPackage.
        /// </summary>
        void SyncCloudDocument(CloudPatchPackage args);
    }
}
