/*
 * Carries the inventory as three keyed collections: unlock progress by string id, mission progress
 * by int id, and time-limited items by string id. Serialize and Deserialize walk them in the same
 * fixed order, with each item's own fields right after its key. Nothing in the stream marks where
 * a field ends, so the two methods must always change together.
 */
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The inventory's wire format: each dictionary as its count, then key and item for each entry.
    /// </summary>
    public class InventoryMessageEx : IMessage
    {
        /// <summary>
        /// These start empty, so a fresh message serializes as three zero counts and reads back as
        /// three empty dictionaries.
        /// </summary>
        public Dictionary<string, UnlockItem> UnlockItems { get; set; } = new Dictionary<string, UnlockItem>();
        public Dictionary<int, MissionItem> MissionItems { get; set; } = new Dictionary<int, MissionItem>();
        public Dictionary<string, TermlyItem> TermlyItems { get; set; } = new Dictionary<string, TermlyItem>();

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(UnlockItems.Count);
            foreach (var pair in UnlockItems)
            {
                buffer.Write(pair.Key);
                pair.Value.Serialize(buffer);
            }

            buffer.Write(MissionItems.Count);
            foreach (var pair in MissionItems)
            {
                buffer.Write(pair.Key);
                pair.Value.Serialize(buffer);
            }

            buffer.Write(TermlyItems.Count);
            foreach (var pair in TermlyItems)
            {
                buffer.Write(pair.Key);
                pair.Value.Serialize(buffer);
            }
        }

        /// <summary>
        /// Refills the dictionaries in place with new items.
        /// </summary>
        public void Deserialize(NetBuffer buffer)
        {
            // Clearing keeps the same dictionary objects, so code holding them sees the new
            // contents; handlers attached to the old items stay on the discarded objects.
            UnlockItems.Clear();
            // A count of zero or less reads no entries for this dictionary.
            for (int count = buffer.ReadInt32(); count > 0; count--)
            {
                string key = buffer.ReadString();
                var item = new UnlockItem();
                item.Deserialize(buffer);
                // Add throws on a repeated key, which leaves this dictionary cleared and only
                // partly refilled.
                UnlockItems.Add(key, item);
            }

            MissionItems.Clear();
            for (int count = buffer.ReadInt32(); count > 0; count--)
            {
                int key = buffer.ReadInt32();
                var item = new MissionItem();
                item.Deserialize(buffer);
                MissionItems.Add(key, item);
            }

            TermlyItems.Clear();
            for (int count = buffer.ReadInt32(); count > 0; count--)
            {
                string key = buffer.ReadString();
                var item = new TermlyItem();
                item.Deserialize(buffer);
                TermlyItems.Add(key, item);
            }
        }
    }
}
