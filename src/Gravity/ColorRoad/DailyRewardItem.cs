/*
 * Carries one sign-in day's claim state in a NetBuffer as two 32-bit ints, Day then State;
 * Deserialize must read them in that same order.
 */
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The claim state of one sign-in day.
    /// </summary>
    public class DailyRewardItem : IMessage
    {
        public int Day { get; set; }
        public DailyRewardState State { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(Day);
            buffer.Write((int)State);
        }

        public void Deserialize(NetBuffer buffer)
        {
            Day = buffer.ReadInt32();
            State = (DailyRewardState)buffer.ReadInt32();
        }
    }
}
