/*
 * Declares all 26 request methods, matching ServerNetworkServiceMsgType member for member, as a
 * separate interface with no base type. It holds every method of IServerNetworkService in the same
 * order, plus StartLadderTournament and GetLadderLeaderboard.
 */
using Gravity;

namespace Gravity.ColorRoad
{
    public interface IServerNetworkServiceDesign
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
        void StartLadderTournament();
        void GetLadderRank();
        /// <summary>
        /// Takes a LadderTournamentGroup, whose values run from Bronze5 as 0 to Ace as 30, plus two
        /// long bounds.
        /// </summary>
        void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end);
        void GetNoticeboard();
        void RedeemGift(string code);
        void SendServiceMail(ServiceMailMessage mail);
        void GetPopup();

        void DownloadCloudDocument();
        void UploadCloudDocument(CloudDocumentPackage package);
        void SyncCloudDocument(CloudPatchPackage args);
    }
}
