/*
 * Keeps one mission's progress value, claim state and completion time, and writes or reads them as
 * four fixed fields in a network buffer. The CurrentValue and State setters drop repeated values.
 * Deserialize assigns through those setters, so listeners hear only about the fields that a read
 * actually changes.
 */
using System;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// One mission's progress and claim state. A change of CurrentValue or State raises
    /// PropertyChanged with the item as sender.
    /// </summary>
    public class MissionItem : IMessage, IMissionMessage
    {
        private int currentValue;
        private MissionState state;

        public event Action<object, string> PropertyChanged;

        public int MissionID { get; set; }

        public int CurrentValue
        {
            get { return currentValue; }
            set
            {
                // This guard stops an unchanged value from raising PropertyChanged, for example
                // when a read brings back the same value.
                if (currentValue == value)
                    return;
                currentValue = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        public MissionState State
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;
                NotifyPropertyChanged("State");
            }
        }

        public DateTime ComplateTime { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(MissionID);
            buffer.Write(CurrentValue);
            buffer.Write((int)State);
            // The time is stored as Ticks, so the DateTime read back keeps the instant but has
            // Kind Unspecified.
            buffer.Write(ComplateTime.Ticks);
        }

        public void Deserialize(NetBuffer buffer)
        {
            MissionID = buffer.ReadInt32();
            CurrentValue = buffer.ReadInt32();
            // Any int is cast without a check, so a value outside MissionState becomes an unnamed
            // enum value.
            State = (MissionState)buffer.ReadInt32();
            ComplateTime = new DateTime(buffer.ReadInt64());
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, propertyName);
        }
    }
}
