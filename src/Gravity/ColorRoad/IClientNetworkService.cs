/*
 * Declares the callbacks a client receives from the network server. Reply methods carry the
 * outcome of a request as a result enum, sometimes with extra data. Push methods deliver server
 * data as a raw NetBuffer or a SystemEventMessage. Each method has a same-named member in
 * ClientNetworkServiceMsgType, which gives its numeric message code.
 */
using Gravity;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    public interface IClientNetworkService
    {
        void ReplyCreateAccount(AccountResult result);
        void ReplyLogin(LoginResult result, LoginReplyMessage reply);
        void ReplyLogout(LoginResult result);
        void ReplyReconnect(LoginResult result);
        void ReplyGetServerVersion(int versionCode);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void ReplySetPlayerLevel(GameStateResult result);
        void ReplySetDeviceToken(AccountResult result);
        void ReplySetPlatformInfo(AccountResult result);
        /// <summary>
        /// These four receive the data still in NetBuffer form, not as a decoded message.
        /// </summary>
        void PushAccountData(NetBuffer buffer);
        void PushGameStateData(NetBuffer buffer);
        void PushMailboxData(NetBuffer buffer);
        void PushSocialData(NetBuffer buffer);
        void PushSystemEvent(SystemEventMessage msg);
        void ReplyReadMail(MailResult result, int mailID);
        void ReplySendServiceMail(ServiceMailResult result);

        // File
        void ReplyDownloadCloudDocument(CloudStorageResult result, CloudDocumentPackage package);
        void ReplyUploadCloudDocument(CloudStorageResult result);
        void ReplySyncCloudDocument(CloudStorageResult result);
    }
}
