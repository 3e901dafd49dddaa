/*
 * Keeps one item's unlock flag, new-mark and remaining unlock count, and writes or reads them as
 * four fixed fields in a network buffer. Only IsUnlock has a change-checked setter. A read that
 * flips it raises PropertyChanged, while IsNew and UnlockRemainTimes change silently.
 */
using System;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// One item's unlock progress in the inventory. A change of IsUnlock raises PropertyChanged
    /// with the item as sender.
    /// </summary>
    public class UnlockItem : IMessage
    {
        private bool isUnlock;

        public event Action<object, string> PropertyChanged;

        public string ItemID { get; set; }

        public bool IsUnlock
        {
            get { return isUnlock; }
            set
            {
                if (isUnlock == value)
                    return;
                isUnlock = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, "IsUnlock");
            }
        }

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
            // This assignment goes through the setter, so a read that changes the flag notifies
            // listeners. A read that brings back the same flag raises nothing.
            IsUnlock = buffer.ReadBoolean();
            IsNew = buffer.ReadBoolean();
            UnlockRemainTimes = buffer.ReadInt32();
        }
    }
}
