/*
 * Writes a time-limited item's id, granted avatar id, state and unlock time as four fixed fields,
 * and reads them back in the same order.
 */
using System;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// A time-limited unlock: the avatar it grants (RefID) and when it runs out.
    /// </summary>
    public class TermlyItem : IMessage
    {
        public string ItemID { get; set; }
        public string RefID { get; set; }
        public TermlyState State { get; set; }
        public DateTime UnlockTime { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(ItemID);
            buffer.Write(RefID);
            buffer.Write((int)State);
            buffer.Write(UnlockTime.Ticks);
        }

        public void Deserialize(NetBuffer buffer)
        {
            ItemID = buffer.ReadString();
            RefID = buffer.ReadString();
            // The state is cast from an int without a check, and the time comes back from its
            // ticks with Kind Unspecified.
            State = (TermlyState)buffer.ReadInt32();
            UnlockTime = new DateTime(buffer.ReadInt64());
        }
    }
}
