/*
 * Turns messages from the server into C# events for the rest of the client. One lazily created
 * instance builds a NetworkMessageHandlers table in its constructor, pairing each message-type
 * code with a private handler. Each handler reads its payload fields in a fixed order, casts
 * integer codes to result enums, and raises the matching public event if anyone has subscribed.
 * Push messages are not decoded here; the message itself goes to subscribers as a NetBuffer so
 * they can read the body. A parallel set of public Raise methods fires the same events from local
 * code without any message.
 */
using System;
using System.Reflection;
using Lidgren.Network;
using UnityEngine;

namespace Gravity.ColorRoad {
	public class ClientService {
		/// <summary>
		/// MethodBase.GetCurrentMethod() runs inside the static field initializer, so it returns
		/// the type's static constructor, whose DeclaringType is ClientService; the logger is
		/// therefore tagged with this class without spelling its name as a string.
		/// </summary>
		private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Because the constructor is private, this property is the only way to reach the object;
		/// the first read triggers Nested's type initialization, which builds the instance and
		/// registers every handler.
		/// </summary>
		public static ClientService Instance {
			get {
				return Nested.instance;
			}
		}
			
		private class Nested {
			/// <summary>
			/// The empty static constructor stops the compiler from marking Nested as
			/// beforefieldinit, so instance is created only when Nested is first touched, which is
			/// the first Instance read. The runtime runs type initialization once, even when
			/// several threads race on that first read.
			/// </summary>
			static Nested() {
			}

			/// <summary>
			/// If the ClientService constructor throws, for example inside RegisterHandlers, this
			/// initialization fails. Every later Instance read then throws
			/// TypeInitializationException instead of retrying.
			/// </summary>
			internal static readonly ClientService instance = new ClientService();
		}


		/// <summary>
		/// Backing field for ServerService; the setter stores any value, null included, with no
		/// validation or side effect.
		/// </summary>
		private IServerService serverService;
		public IServerService ServerService {
			get {
				return serverService;
			}

			set {
				serverService = value;
			}
		}

		/// <summary>
		/// Table from ushort message codes to the private handlers below, filled once by the
		/// constructor. Being internal, it can be reached by other code in the same assembly to
		/// route incoming messages.
		/// </summary>
		internal NetworkMessageHandlers handlers;

		/// <summary>
		/// Each event below can be raised from two places: the matching private handler when a
		/// server message is handled, and the matching public Raise method when local code calls
		/// it. Every site checks for null first, so raising an event that has no subscribers does
		/// nothing.
		/// </summary>
		public event Action<ServerError> NotifyErrorEvent;
		public event Action<AccountResult, string> ReplyCreateAccountEvent;
		public event Action<LoginResult, string> ReplyLoginEvent;
		public event Action<LoginResult> ReplyLogoutEvent;
		public event Action<AccountResult> ReplySetUsernameEvent;
		public event Action<AccountResult> ReplySetUserIconEvent;
		/// <summary>
		/// The three Push events carry the undecoded message itself, and subscribers read the body
		/// from the buffer's current read position. With more than one subscriber, each later one
		/// starts reading where the previous one stopped, because they all share the same buffer.
		/// </summary>
		public event Action<NetBuffer> PushPlayerDataEvent;
		public event Action<NetBuffer> PushInventoryDataEvent;
		public event Action<NetBuffer> PushStateDataEvent;
		public event Action<SettlementResult> ReplyGameOverSettlementEvent;
		public event Action<InventoryResult, string, ItemType> ReplyUnlockItemsEvent;
		public event Action<SelectionResult> ReplySelectPlayerAvatarEvent;
		public event Action<int, InventoryResult> ReplyClaimNormalRewardEvent;
		public event Action<MissionResult, int> ReplySetTutorialStateEvent;
		public event Action<int> ReplyGetTutorialStateEvent;
		public event Action<MissionResult, uint> ReplySetTutorialFlagEvent;
		public event Action<uint> ReplyGetTutorialFlagEvent;
		public event Action<SelectionResult, string> ReplyChangePlayerFlagEvent;
		public event Action<SettlementResult, int> ReplySoloGameOverSettlementEvent;
		public event Action<SettlementResult, int> ReplyBattleRoyaleStatisticEvent;
		public event Action<DailyRewardResult, RewardReplyMessage> ReplyClaimDailyRewardEvent;
		public event Action<InventoryResult> ReplyClaimTermlyRewardEvent;
		public event Action<ItemListMessage> ReplyRefreshTermlyStateEvent;
		public event Action<InventoryResult, VirtualHeadData> ReplyRandomVirtualHeadEvent;
		public event Action ResetDailyMissionEvent;
		public event Action<InventoryResult, string> ClaimFreeTermlyAvatarEvent;
		public event Action<MissionResult> ReplyClaimMissionRewardEvent;
		public event Action<InventoryResult, string> ReplyOpenGachaBoxEvent;
		public event Action<SelectionResult> ReplySelectPlayerHeadLabelEvent;

		/// <summary>
		/// Only Nested can call this. The handler table must be created before RegisterHandlers
		/// runs, because each registration writes into it.
		/// </summary>
		private ClientService() {
			handlers = new NetworkMessageHandlers();
			RegisterHandlers();
		}

        /// <summary>
        /// Binds each ClientServiceMsgType code to its handler. The codes must match the server's
        /// exactly, and each one appears only once here.
        /// </summary>
        private void RegisterHandlers() {
			// Every registration has the same shape: the ClientServiceMsgType value is cast to
			// ushort and paired with the method of the same name. A code missing from this list
			// has no handler here, and an enum value above 65535 would be truncated by the
			// unchecked cast.
			RegisterHandler((ushort)ClientServiceMsgType.NotifyError,
				new NetworkMessageDelegate(NotifyError));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyCreateAccount,
				new NetworkMessageDelegate(ReplyCreateAccount));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyLogin,
				new NetworkMessageDelegate(ReplyLogin));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyLogout,
				new NetworkMessageDelegate(ReplyLogout));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySetUsername,
				new NetworkMessageDelegate(ReplySetUsername));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySetUserIcon,
				new NetworkMessageDelegate(ReplySetUserIcon));

			RegisterHandler((ushort)ClientServiceMsgType.PushPlayerData,
				new NetworkMessageDelegate(PushPlayerData));

			RegisterHandler((ushort)ClientServiceMsgType.PushInventoryData,
				new NetworkMessageDelegate(PushInventoryData));

			RegisterHandler((ushort)ClientServiceMsgType.PushStateData,
				new NetworkMessageDelegate(PushStateData));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyGameOverSettlement,
				new NetworkMessageDelegate(ReplyGameOverSettlement));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyUnlockItems,
				new NetworkMessageDelegate(ReplyUnlockItems));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySelectPlayerAvatar,
				new NetworkMessageDelegate(ReplySelectPlayerAvatar));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimNormalReward,
				new NetworkMessageDelegate(ReplyClaimNormalReward));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySetTutorialState,
				new NetworkMessageDelegate(ReplySetTutorialState));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyGetTutorialState,
				new NetworkMessageDelegate(ReplyGetTutorialState));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySetTutorialFlag,
				new NetworkMessageDelegate(ReplySetTutorialFlag));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyGetTutorialFlag,
				new NetworkMessageDelegate(ReplyGetTutorialFlag));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyChangePlayerFlag,
				new NetworkMessageDelegate(ReplyChangePlayerFlag));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySoloGameOverSettlement,
				new NetworkMessageDelegate(ReplySoloGameOverSettlement));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyBattleRoyaleStatistic,
				new NetworkMessageDelegate(ReplyBattleRoyaleStatistic));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimDailyReward,
				new NetworkMessageDelegate(ReplyClaimDailyReward));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimTermlyReward,
				new NetworkMessageDelegate(ReplyClaimTermlyReward));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyRefreshTermlyState,
				new NetworkMessageDelegate(ReplyRefreshTermlyState));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyRandomVirtualHead,
				new NetworkMessageDelegate(ReplyRandomVirtualHead));

			RegisterHandler((ushort)ClientServiceMsgType.ResetDailyMission,
				new NetworkMessageDelegate(ResetDailyMission));

			RegisterHandler((ushort)ClientServiceMsgType.ClaimFreeTermlyAvatar,
				new NetworkMessageDelegate(ClaimFreeTermlyAvatar));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimMissionReward,
				new NetworkMessageDelegate(ReplyClaimMissionReward));

			RegisterHandler((ushort)ClientServiceMsgType.ReplyOpenGachaBox,
				new NetworkMessageDelegate(ReplyOpenGachaBox));

			RegisterHandler((ushort)ClientServiceMsgType.ReplySelectPlayerHeadLabel,
				new NetworkMessageDelegate(ReplySelectPlayerHeadLabel));
		}

		/// <summary>
		/// Reads one Int32 and casts it to ServerError. The cast does not check the value, so a
		/// number the enum does not name still reaches subscribers unchanged.
		/// </summary>
		private void NotifyError(NetIncomingMessage im) {
			ServerError error = (ServerError)im.ReadInt32();
			if (NotifyErrorEvent != null) {
				NotifyErrorEvent(error);
			}
		}

		/// <summary>
		/// The layout is an Int32 result followed by a string, and the reads must consume them in
		/// exactly that order. For example, a body holding 0 then a text yields (AccountResult)0
		/// and that text as uid. The fields are read even when nobody is subscribed.
		/// </summary>
		private void ReplyCreateAccount(NetIncomingMessage im) {
			AccountResult result = (AccountResult)im.ReadInt32();
			string uid = im.ReadString();
			if (ReplyCreateAccountEvent != null) {
				ReplyCreateAccountEvent(result, uid);
			}
		}

		/// <summary>
		/// Same layout as ReplyCreateAccount, an Int32 result followed by a string, except the
		/// string is passed on as the session id.
		/// </summary>
		private void ReplyLogin(NetIncomingMessage im) {
			LoginResult result = (LoginResult)im.ReadInt32();
			string sessionId = im.ReadString();
			if (ReplyLoginEvent != null) {
				ReplyLoginEvent(result, sessionId);
			}
		}

		private void ReplyLogout(NetIncomingMessage im) {
			LoginResult result = (LoginResult)im.ReadInt32();
			if (ReplyLogoutEvent != null) {
				ReplyLogoutEvent(result);
			}
		}

		private void ReplySetUsername(NetIncomingMessage im) {
			AccountResult result = (AccountResult)im.ReadInt32();
			if (ReplySetUsernameEvent != null) {
				ReplySetUsernameEvent(result);
			}
		}

		private void ReplySetUserIcon(NetIncomingMessage im) {
			AccountResult result = (AccountResult)im.ReadInt32();
			if (ReplySetUserIconEvent != null) {
				ReplySetUserIconEvent(result);
			}
		}

		private void PushPlayerData(NetIncomingMessage im) {
			// No fields are read here. The message is handed on as a NetBuffer with its read
			// position untouched by this method, and decoding the player data is left entirely to
			// subscribers.
			NetBuffer buffer = im;
			if (PushPlayerDataEvent != null) {
				PushPlayerDataEvent(buffer);
			}
		}

		private void PushInventoryData(NetIncomingMessage im) {
			NetBuffer buffer = im;
			if (PushInventoryDataEvent != null) {
				PushInventoryDataEvent(buffer);
			}
		}

		private void PushStateData(NetIncomingMessage im) {
			NetBuffer buffer = im;
			if (PushStateDataEvent != null) {
				PushStateDataEvent(buffer);
			}
		}

		private void ReplyGameOverSettlement(NetIncomingMessage im) {
			SettlementResult result = (SettlementResult)im.ReadInt32();
			if (ReplyGameOverSettlementEvent != null) {
				ReplyGameOverSettlementEvent(result);
			}
		}

		/// <summary>
		/// Three fields in order: an Int32 result, a string item id, then an Int32 item type.
		/// Reading them in any other order would misparse everything after the first wrong read,
		/// because each read starts where the previous one ended.
		/// </summary>
		private void ReplyUnlockItems(NetIncomingMessage im) {
			InventoryResult result = (InventoryResult)im.ReadInt32();
			string itemID = im.ReadString();
			ItemType itemType = (ItemType)im.ReadInt32();
			if (ReplyUnlockItemsEvent != null) {
				ReplyUnlockItemsEvent(result, itemID, itemType);
			}
		}

		private void ReplySelectPlayerAvatar(NetIncomingMessage im) {
			SelectionResult result = (SelectionResult)im.ReadInt32();
			if (ReplySelectPlayerAvatarEvent != null) {
				ReplySelectPlayerAvatarEvent(result);
			}
		}

		private void ReplyClaimNormalReward(NetIncomingMessage im) {
			// Unlike most handlers here, the count comes before the result code, so the layout is
			// Int32 count then Int32 result. The event's arguments follow the same order.
			var count = im.ReadInt32();
			InventoryResult result = (InventoryResult)im.ReadInt32();
			if (ReplyClaimNormalRewardEvent != null) {
				ReplyClaimNormalRewardEvent(count, result);
			}
		}

		private void ReplySetTutorialState(NetIncomingMessage im) {
			MissionResult result = (MissionResult)im.ReadInt32();
			int state = im.ReadInt32();
			if (ReplySetTutorialStateEvent != null) {
				ReplySetTutorialStateEvent(result, state);
			}
		}

		private void ReplyGetTutorialState(NetIncomingMessage im) {
			// Unlike ReplySetTutorialState, this reply has no result code, only the Int32 state.
			int state = im.ReadInt32();
			if (ReplyGetTutorialStateEvent != null) {
				ReplyGetTutorialStateEvent(state);
			}
		}

		private void ReplySetTutorialFlag(NetIncomingMessage im) {
			MissionResult result = (MissionResult)im.ReadInt32();
			// The flag is read as an unsigned 32-bit value, so all 32 bits reach subscribers
			// without any sign interpretation; ReplyGetTutorialFlag reads the same width.
			uint flag = im.ReadUInt32();
			if (ReplySetTutorialFlagEvent != null) {
				ReplySetTutorialFlagEvent(result, flag);
			}
		}

		private void ReplyGetTutorialFlag(NetIncomingMessage im) {
			uint flag = im.ReadUInt32();
			if (ReplyGetTutorialFlagEvent != null) {
				ReplyGetTutorialFlagEvent(flag);
			}
		}

		private void ReplyChangePlayerFlag(NetIncomingMessage im) {
			SelectionResult result = (SelectionResult)im.ReadInt32();
			string flagName = im.ReadString();
			if (ReplyChangePlayerFlagEvent != null) {
				ReplyChangePlayerFlagEvent(result, flagName);
			}
		}
			
		/// <summary>
		/// The layout is an Int32 result then an Int32 progress id. ReplyBattleRoyaleStatistic uses
		/// the same two-integer layout, with a rank id in second place.
		/// </summary>
		private void ReplySoloGameOverSettlement(NetIncomingMessage im) {
			SettlementResult result = (SettlementResult)im.ReadInt32();
			var progressID = im.ReadInt32();
			if (ReplySoloGameOverSettlementEvent != null) {
				ReplySoloGameOverSettlementEvent(result, progressID);
			}
		}

		private void ReplyBattleRoyaleStatistic(NetIncomingMessage im) {
			SettlementResult result = (SettlementResult)im.ReadInt32();
			var rankID = im.ReadInt32();
			if (ReplyBattleRoyaleStatisticEvent != null) {
				ReplyBattleRoyaleStatisticEvent(result, rankID);
			}
		}

		private void ReplyClaimDailyReward(NetIncomingMessage im) {
			DailyRewardResult result = (DailyRewardResult)im.ReadInt32();
			// After the Int32 result, ReadObject decodes the rest of the payload into a
			// RewardReplyMessage. The direct cast throws InvalidCastException if ReadObject
			// returns a non-null object of another type.
			var message = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
			if (ReplyClaimDailyRewardEvent != null) {
				ReplyClaimDailyRewardEvent(result, message);
			}
		}

		private void ReplyClaimTermlyReward(NetIncomingMessage im) {
			InventoryResult result = (InventoryResult)im.ReadInt32();
			if (ReplyClaimTermlyRewardEvent != null) {
				ReplyClaimTermlyRewardEvent(result);
			}
		}

		private void ReplyRefreshTermlyState(NetIncomingMessage im) {
			// The whole body is a single ItemListMessage read with ReadObject. Unlike
			// ReplyClaimTermlyReward, it has no leading result code.
			ItemListMessage message = (ItemListMessage)im.ReadObject(typeof(ItemListMessage));
			if (ReplyRefreshTermlyStateEvent != null) {
				ReplyRefreshTermlyStateEvent(message);
			}
		}
			
		/// <summary>
		/// Combines both decoding styles: an Int32 result first, then a VirtualHeadData object that
		/// ReadObject builds from the bytes that follow.
		/// </summary>
		private void ReplyRandomVirtualHead(NetIncomingMessage im) {
			InventoryResult result = (InventoryResult)im.ReadInt32();
			VirtualHeadData message = (VirtualHeadData)im.ReadObject(typeof(VirtualHeadData));
			if (ReplyRandomVirtualHeadEvent != null) {
				ReplyRandomVirtualHeadEvent(result, message);
			}
		}

		/// <summary>
		/// The message body is never read; the message's arrival is the whole signal, and any bytes
		/// in the body are ignored.
		/// </summary>
		private void ResetDailyMission(NetIncomingMessage im) {
			if (ResetDailyMissionEvent != null) {
				ResetDailyMissionEvent();
			}
		}

		private void ClaimFreeTermlyAvatar(NetIncomingMessage im) {
			InventoryResult result = (InventoryResult)im.ReadInt32();
			string itemID = im.ReadString();
			if (ClaimFreeTermlyAvatarEvent != null) {
				ClaimFreeTermlyAvatarEvent(result, itemID);
			}
		}

		private void ReplyClaimMissionReward(NetIncomingMessage im) {
			MissionResult result = (MissionResult)im.ReadInt32();
			if (ReplyClaimMissionRewardEvent != null) {
				ReplyClaimMissionRewardEvent(result);
			}
		}
			
		/// <summary>
		/// Same Int32-then-string layout as ClaimFreeTermlyAvatar, with the string passed on as the
		/// item id.
		/// </summary>
		private void ReplyOpenGachaBox(NetIncomingMessage im) {
			InventoryResult result = (InventoryResult)im.ReadInt32();
			string itemID = im.ReadString();
			if (ReplyOpenGachaBoxEvent != null) {
				ReplyOpenGachaBoxEvent(result, itemID);
			}
		}
			
		private void ReplySelectPlayerHeadLabel(NetIncomingMessage im) {
			SelectionResult result = (SelectionResult)im.ReadInt32();
			if (ReplySelectPlayerHeadLabelEvent != null) {
				ReplySelectPlayerHeadLabelEvent(result);
			}
		}

		/// <summary>
		/// The Raise methods match the private handlers one for one but take values that are
		/// already decoded. Local code can therefore trigger the same subscribers without building
		/// a network message, and subscribers cannot tell which source fired the event.
		/// </summary>
		public void RaiseNotifyErrorEvent(ServerError error) {
			if (NotifyErrorEvent != null) {
				NotifyErrorEvent(error);
			}
		}

		public void RaiseReplyCreateAccountEvent(AccountResult result, string uid) {
			if (ReplyCreateAccountEvent != null) {
				ReplyCreateAccountEvent(result, uid);
			}
		}

		public void RaiseReplyLoginEvent(LoginResult result, string sessionId) {
			if (ReplyLoginEvent != null) {
				ReplyLoginEvent(result, sessionId);
			}
		}

		public void RaiseReplyLogoutEvent(LoginResult result) {
			if (ReplyLogoutEvent != null) {
				ReplyLogoutEvent(result);
			}
		}

		public void RaiseReplySetUsernameEvent(AccountResult result) {
			if (ReplySetUsernameEvent != null) {
				ReplySetUsernameEvent(result);
			}
		}

		public void RaiseReplySetUserIconEvent(AccountResult result) {
			if (ReplySetUserIconEvent != null) {
				ReplySetUserIconEvent(result);
			}
		}

		/// <summary>
		/// Whatever buffer is passed here goes to PushPlayerDataEvent subscribers as is, so it must
		/// already be positioned at the start of the data they read.
		/// </summary>
		public void RaisePushPlayerDataEvent(NetBuffer buffer) {
			if (PushPlayerDataEvent != null) {
				PushPlayerDataEvent(buffer);
			}
		}

		public void RaisePushInventoryDataEvent(NetBuffer buffer) {
			if (PushInventoryDataEvent != null) {
				PushInventoryDataEvent(buffer);
			}
		}

		public void RaisePushStateDataEvent(NetBuffer buffer) {
			if (PushStateDataEvent != null) {
				PushStateDataEvent(buffer);
			}
		}

		public void RaiseReplyGameOverSettlementEvent(SettlementResult result) {
			if (ReplyGameOverSettlementEvent != null) {
				ReplyGameOverSettlementEvent(result);
			}
		}
			
		public void RaiseReplyUnlockItemsEvent(InventoryResult result, string itemID, ItemType itemType) {
			if (ReplyUnlockItemsEvent != null) {
				ReplyUnlockItemsEvent(result, itemID, itemType);
			}
		}

		public void RaiseReplySelectPlayerAvatarEvent(SelectionResult result) {
			if (ReplySelectPlayerAvatarEvent != null) {
				ReplySelectPlayerAvatarEvent(result);
			}
		}

		public void RaiseReplyClaimNormalRewardEvent(int count, InventoryResult result) {
			if (ReplyClaimNormalRewardEvent != null) {
				ReplyClaimNormalRewardEvent(count, result);
			}
		}

		public void RaiseReplySetTutorialStateEvent(MissionResult result, int state) {
			if (ReplySetTutorialStateEvent != null) {
				ReplySetTutorialStateEvent(result, state);
			}
		}

		public void RaiseReplyGetTutorialStateEvent(int state) {
			if (ReplyGetTutorialStateEvent != null) {
				ReplyGetTutorialStateEvent(state);
			}
		}

		public void RaiseReplySetTutorialFlagEvent(MissionResult result, uint flag) {
			if (ReplySetTutorialFlagEvent != null) {
				ReplySetTutorialFlagEvent(result, flag);
			}
		}

		public void RaiseReplyGetTutorialFlagEvent(uint flag) {
			if (ReplyGetTutorialFlagEvent != null) {
				ReplyGetTutorialFlagEvent(flag);
			}
		}

		public void RaiseReplyChangePlayerFlagEvent(SelectionResult result, string flagName) {
			if (ReplyChangePlayerFlagEvent != null) {
				ReplyChangePlayerFlagEvent(result, flagName);
			}
		}
			
		public void RaiseReplySoloGameOverSettlementEvent(SettlementResult result, int progressID) {
			if (ReplySoloGameOverSettlementEvent != null) {
				ReplySoloGameOverSettlementEvent(result, progressID);
			}
		}

		public void RaiseReplyBattleRoyaleStatisticEvent(SettlementResult result, int rankID) {
			if (ReplyBattleRoyaleStatisticEvent != null) {
				ReplyBattleRoyaleStatisticEvent(result, rankID);
			}
		}

		public void RaiseReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage message) {
			if (ReplyClaimDailyRewardEvent != null) {
				ReplyClaimDailyRewardEvent(result, message);
			}
		}

		public void RaiseReplyClaimTermlyRewardEvent(InventoryResult result) {
			if (ReplyClaimTermlyRewardEvent != null) {
				ReplyClaimTermlyRewardEvent(result);
			}
		}

		public void RaiseReplyRefreshTermlyStateEvent(ItemListMessage message) {
			if (ReplyRefreshTermlyStateEvent != null) {
				ReplyRefreshTermlyStateEvent(message);
			}
		}
			
		public void RaiseReplyRandomVirtualHeadEvent(InventoryResult result, VirtualHeadData message) {
			if (ReplyRandomVirtualHeadEvent != null) {
				ReplyRandomVirtualHeadEvent(result, message);
			}
		}

		/// <summary>
		/// Takes no arguments, in line with the handler that ignores the message body.
		/// </summary>
		public void RaiseResetDailyMissionEvent() {
			if (ResetDailyMissionEvent != null) {
				ResetDailyMissionEvent();
			}
		}

		public void RaiseClaimFreeTermlyAvatarEvent(InventoryResult result, string itemID) {
			if (ClaimFreeTermlyAvatarEvent != null) {
				ClaimFreeTermlyAvatarEvent(result, itemID);
			}
		}

		public void RaiseReplyClaimMissionRewardEvent(MissionResult result) {
			if (ReplyClaimMissionRewardEvent != null) {
				ReplyClaimMissionRewardEvent(result);
			}
		}
			
		public void RaiseReplyOpenGachaBoxEvent(InventoryResult result, string itemID) {
			if (ReplyOpenGachaBoxEvent != null) {
				ReplyOpenGachaBoxEvent(result, itemID);
			}
		}
			
		public void RaiseReplySelectPlayerHeadLabelEvent(SelectionResult result) {
			if (ReplySelectPlayerHeadLabelEvent != null) {
				ReplySelectPlayerHeadLabelEvent(result);
			}
		}

		/// <summary>
		/// Message ids are ushort (0 to 65535).
		/// </summary>
		private void RegisterHandler(ushort msgType, NetworkMessageDelegate handler) {
			// Hands the pair straight to the table without checking for an existing entry; how a
			// repeated code is treated is up to NetworkMessageHandlers.
			handlers.RegisterHandler (msgType, handler);
		}
	}
}
