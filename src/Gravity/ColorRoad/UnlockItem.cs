using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// One item's unlock progress in the inventory.
    /// </summary>
    public class UnlockItem : IMessage
    {
        public string ItemID { get; set; }
        public bool IsUnlock { get; set; }
        public bool IsNew { get; set; }
        public int UnlockRemainTimes { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(ItemID);
            buffer.Write(IsUnlock);
            buffer.Write(IsNew);
            buffer.Write(UnlockRemainTimes);
        }

        public void Deserialize(NetBuffer buffer)
        {
            ItemID = buffer.ReadString();
            IsUnlock = buffer.ReadBoolean();
            IsNew = buffer.ReadBoolean();
            UnlockRemainTimes = buffer.ReadInt32();
        }
    }
}
