/*
 * Declares the same 29 callbacks as IClientService, in the same order and with the same
 * signatures, as a separate interface with no base type. Each has a same-named member in
 * ClientServiceMsgType. Keeping the two alike means changing both together.
 */
using Gravity;
using Lidgren.Network;
using Newtonsoft.Json;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Notify or reply message sent from server.
    /// Use for client-server network communication mode.
    /// Use for client-local server communication mode.
    /// </summary>
    public interface IClientServiceDesign
    {
        /// <summary>
        /// Notify an error from server.
        /// </summary>
        void NotifyError(ServerError error);
        /// <summary>
        /// Hands over the new account's uid alongside the result, while the IClientNetworkService
        /// version carries only the result.
        /// </summary>
        void ReplyCreateAccount(AccountResult result, string uid);
        void ReplyLogin(LoginResult result, string sessionId);
        void ReplyLogout(LoginResult result);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);

        //Data

        void PushPlayerData(NetBuffer buffer);
        void PushInventoryData(NetBuffer buffer);
        void PushStateData(NetBuffer buffer);
        void ReplyGameOverSettlement(SettlementResult result);
        void ReplyUnlockItems(InventoryResult result, string itemID, ItemType itemType);
        void ReplySelectPlayerAvatar(SelectionResult result);
        void ReplyClaimNormalReward(int count, InventoryResult result);
        void ReplySetTutorialState(MissionResult result, int state);
        void ReplyGetTutorialState(int state);
        /// <summary>
        /// The flag is a uint, matching SetTutorialFlag(uint) in IServerServiceDesign, while the
        /// tutorial state methods use int.
        /// </summary>
        void ReplySetTutorialFlag(MissionResult result, uint flag);
        void ReplyGetTutorialFlag(uint flag);
        void ReplyChangePlayerFlag(SelectionResult result, string flagName);
        void ReplySoloGameOverSettlement(SettlementResult result, int progressID);
        void ReplyBattleRoyaleStatistic(SettlementResult result, int rankID);
        void ReplyClaimDailyReward(DailyRewardResult result, RewardReplyMessage message);
        void ReplyClaimTermlyReward(InventoryResult result);
        void ReplyRefreshTermlyState(ItemListMessage message);
        void ReplyRandomVirtualHead(InventoryResult result, VirtualHeadData message);
        /// <summary>
        /// Has no Reply prefix and no result argument, unlike most members here.
        /// </summary>
        void ResetDailyMission();
        void ClaimFreeTermlyAvatar(InventoryResult result, string itemID);
        void ReplyClaimMissionReward(MissionResult result);
        void ReplyOpenGachaBox(InventoryResult result, string itemID);
        void ReplySelectPlayerHeadLabel(SelectionResult result);
    }
}
