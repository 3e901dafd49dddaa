/*
 * Carries daily reward progress and two sets of mission progress, each keyed by an int id.
 * Serialize and Deserialize hand the three dictionaries to the shared Write and Read helpers in
 * the same order. That order is the whole format, so it must match on both sides.
 */
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The state's wire format: each dictionary as its count, then key and item for each entry.
    /// </summary>
    public class StateMessageEx : IMessage
    {
        public Dictionary<int, DailyRewardItem> DailyRewardItems { get; set; } = new Dictionary<int, DailyRewardItem>();
        public Dictionary<int, MissionItem> AchivementMissionItems { get; set; } = new Dictionary<int, MissionItem>();
        public Dictionary<int, MissionItem> DailyMissionItems { get; set; } = new Dictionary<int, MissionItem>();

        public void Serialize(NetBuffer buffer)
        {
            Write(buffer, DailyRewardItems);
            Write(buffer, AchivementMissionItems);
            Write(buffer, DailyMissionItems);
        }

        /// <summary>
        /// Refills the dictionaries in place with new items.
        /// </summary>
        public void Deserialize(NetBuffer buffer)
        {
            Read(buffer, DailyRewardItems);
            Read(buffer, AchivementMissionItems);
            Read(buffer, DailyMissionItems);
        }

        /// <summary>
        /// Writes the count, then each key followed by the item's own fields, in the dictionary's
        /// enumeration order.
        /// </summary>
        static void Write<T>(NetBuffer buffer, Dictionary<int, T> items) where T : IMessage
        {
            buffer.Write(items.Count);
            foreach (var pair in items)
            {
                buffer.Write(pair.Key);
                pair.Value.Serialize(buffer);
            }
        }

        /// <summary>
        /// The new() constraint lets this method build a fresh item for each entry. Clearing keeps
        /// the same dictionary object. A repeated key makes Add throw, which leaves the dictionary
        /// only partly refilled.
        /// </summary>
        static void Read<T>(NetBuffer buffer, Dictionary<int, T> items) where T : IMessage, new()
        {
            items.Clear();
            for (int count = buffer.ReadInt32(); count > 0; count--)
            {
                int key = buffer.ReadInt32();
                var item = new T();
                item.Deserialize(buffer);
                items.Add(key, item);
            }
        }
    }
}
