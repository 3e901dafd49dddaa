/*
 * Builds and sends client requests to the server over a Lidgren NetClient. Each public request
 * gets a fresh outgoing message from CreateMessage and writes a UInt16 message type first. It then
 * writes its arguments in parameter order and passes the message to SendMessage with
 * ReliableOrdered delivery. SendMessage runs MessageCodec.EncodeMessage over the finished message
 * and only then hands it to the client. Lidgren buffers are read back in the order they were
 * written, so the receiver must read the type and then each field in exactly this order and width.
 */
using System;
using Lidgren.Network;
using MyNetProtocols;

namespace Gravity.ColorRoad
{
    public class ServerServiceProxy : IServerService
    {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly NetClient client;

        private readonly MessageCodec messageEncoder;

        /// <summary>
        /// The codec is built over the same client that sends the messages, so both work with the
        /// same connection.
        /// </summary>
        public ServerServiceProxy(NetClient client)
        {
            this.client = client;
            messageEncoder = new MessageCodec(client);
        }

        public void CreateAccount(string username, string password)
        {
            var msg = CreateMessage();
            // The type is cast to UInt16 so it takes 2 bytes on the wire whatever the enum's
            // underlying type is; every request starts this way.
            msg.Write((UInt16)ServerMessageType.CreateAccount);
            // Lidgren writes a string as a variable-length byte count followed by its UTF-8 bytes,
            // so username and password are read back as two separate strings.
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void Login(string username, string password)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.Login);
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void Logout()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.Logout);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetUsername(string username)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SetUsername);
            msg.Write(username);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetUserIcon(string icon)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SetUserIcon);
            msg.Write(icon);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetPlayerData()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GetPlayerData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetInventoryData()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GetInventoryData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetStateData()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GetStateData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Writes a 32-bit rank and then the flag; Lidgren packs a bool as a single bit, so the
        /// message is not byte-aligned after it.
        /// </summary>
        public void GameOverSettlement(int rank, bool doubleReward)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GameOverSettlement);
            msg.Write(rank);
            msg.Write(doubleReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Example: UnlockItems("a", type, 3) writes the 16-bit type, the string "a", the item type
        /// as a 32-bit int, then 3 as a 32-bit int.
        /// </summary>
        public void UnlockItems(string itemID, ItemType itemType, int count)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.UnlockItems);
            msg.Write(itemID);
            // The enum is sent as its int value, so the receiver must map it back with the same
            // numbering; the same holds for the KPIType and MissionType writes below.
            msg.Write((int)itemType);
            msg.Write(count);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SelectPlayerAvatar(string itemId)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SelectPlayerAvatar);
            msg.Write(itemId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimNormalReward(int count)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimNormalReward);
            msg.Write(count);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetTutorialState(int stateCount)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SetTutorialState);
            msg.Write(stateCount);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetTutorialState()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GetTutorialState);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// The uint overload is used, so the flag goes out as 32 unsigned bits.
        /// </summary>
        public void SetTutorialFlag(uint flag)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SetTutorialFlag);
            msg.Write(flag);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetTutorialFlag()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.GetTutorialFlag);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ChangePlayerFlag(string flagName)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ChangePlayerFlag);
            msg.Write(flagName);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SoloGameOverSettlement(int progressID, bool doubleReward)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SoloGameOverSettlement);
            msg.Write(progressID);
            msg.Write(doubleReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void BattleRoyaleStatistic(int rankID, bool doubleReward)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.BattleRoyaleStatistic);
            msg.Write(rankID);
            msg.Write(doubleReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimDailyReward()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimDailyReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimSignInReward(bool doubleSignIn)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimSignInReward);
            msg.Write(doubleSignIn);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimTermlyReward(string itemID, ItemType itemType, int count)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimTermlyReward);
            msg.Write(itemID);
            msg.Write((int)itemType);
            msg.Write(count);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void RefreshTermlyState()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.RefreshTermlyState);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void RefreshDailyFirstCloseTermlyPanelState()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.RefreshDailyFirstCloseTermlyPanelState);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void RandomVirtualHead()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.RandomVirtualHead);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Writes the KPI type as an int first, then the value.
        /// </summary>
        public void UpdateObjectiveState(KPIType type, int value)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.UpdateObjectiveState);
            msg.Write((int)type);
            msg.Write(value);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SatrtGame(string sceneID)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SatrtGame);
            msg.Write(sceneID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimFreeTermlyAvatar()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimFreeTermlyAvatar);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// The mission ID comes before the mission type, which is the opposite order to
        /// UpdateObjectiveState's type-then-value.
        /// </summary>
        public void ClaimMissionReward(int missionID, MissionType type)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimMissionReward);
            msg.Write(missionID);
            msg.Write((int)type);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void OpenGachaBox()
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.OpenGachaBox);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimReward(string itemID, ItemType itemType, int count)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.ClaimReward);
            msg.Write(itemID);
            msg.Write((int)itemType);
            msg.Write(count);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SelectPlayerHeadLabel(string itemId)
        {
            var msg = CreateMessage();
            msg.Write((UInt16)ServerMessageType.SelectPlayerHeadLabel);
            msg.Write(itemId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }


        /// <summary>
        /// Every request method gets its message here, so each call sends a new message.
        /// </summary>
        public NetOutgoingMessage CreateMessage()
        {
            return client.CreateMessage();
        }

        /// <summary>
        /// Must be called after all fields are written, since the encoder runs over the message as
        /// it is at this point.
        /// </summary>
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            // Encoding happens before the client takes the message, so what goes out is the
            // encoded form.
            messageEncoder.EncodeMessage(msg);

            return client.SendMessage(msg, method);
        }
    }

}
