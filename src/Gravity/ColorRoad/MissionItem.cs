using System;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// One mission's progress and claim state.
    /// </summary>
    public class MissionItem : IMessage, IMissionMessage
    {
        public int MissionID { get; set; }
        public int CurrentValue { get; set; }
        public MissionState State { get; set; }
        public DateTime ComplateTime { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(MissionID);
            buffer.Write(CurrentValue);
            buffer.Write((int)State);
            buffer.Write(ComplateTime.Ticks);
        }

        public void Deserialize(NetBuffer buffer)
        {
            MissionID = buffer.ReadInt32();
            CurrentValue = buffer.ReadInt32();
            State = (MissionState)buffer.ReadInt32();
            ComplateTime = new DateTime(buffer.ReadInt64());
        }
    }
}
