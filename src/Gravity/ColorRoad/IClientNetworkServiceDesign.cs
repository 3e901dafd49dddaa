/*
 * Declares the same twenty callbacks as IClientNetworkService, in the same order and with the same
 * signatures, as a separate type with no base interface. Each method also has a same-named member
 * in ClientNetworkServiceMsgType. A change to either interface has to be made to the other for
 * them to stay alike.
 */
using Gravity;
using Lidgren.Network;
using UnityEngine;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// This interface is design for the local server,
    /// because you can not inspect reply messages in IClientNetworkService interface.
    /// </summary>
    public interface IClientNetworkServiceDesign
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
