/*
 * Checks how BagManager mirrors the inventory and state pushes raised through ClientService: an id
 * it has not seen is added, an id it already holds is updated on the same object, and an id
 * missing from a later push is removed. One Inventory and one State are edited and pushed again,
 * each time as a new message buffer. Listening for Add actions and for single property changes
 * lets the test tell an in-place update from a new entry.
 */
using System.Collections.Generic;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Xunit;

namespace Game.Tests
{
    public class BagManagerTests
    {
        [Fact]
        public void PushesAddNewItemsUpdateKnownOnesInPlaceAndDropMissingOnes()
        {
            var bag = BagManager.Instance;
            var added = new List<object>();
            // Only Add actions are recorded, so the later Single check proves that the second push
            // raised no new Add.
            bag.UnlockItemDictionary.CollectionChanged += (sender, arg) =>
            {
                if (arg.Action == NotifyCollectionChangedAction.Add)
                    added.Add(arg.NewItems[0]);
            };

            var inventory = new Inventory();
            inventory.AddUnlockItem("bagAvatar", 2);
            ClientService.Instance.RaisePushInventoryDataEvent(inventory.GetMessageBuffer());
            UnlockItem item;
            Assert.True(bag.UnlockItemDictionary.TryGetValue("bagAvatar", out item));
            Assert.Equal(new object[] { new KeyValuePair<string, UnlockItem>("bagAvatar", item) }, added);
            // The bag's dictionary and its stored message share one UnlockItem object, so a
            // binding on either one sees the same changes.
            Assert.Same(item, bag.InventoryMsg.UnlockItems["bagAvatar"]);
            Assert.False(item.IsUnlock);

            var changes = new List<string>();
            item.PropertyChanged += (sender, name) => { Assert.Same(item, sender); changes.Add(name); };
            // The same id is added again to the same Inventory. After the push the existing item
            // reads as unlocked and new, but only IsUnlock is reported as changed.
            inventory.AddUnlockItem("bagAvatar", 2);
            ClientService.Instance.RaisePushInventoryDataEvent(inventory.GetMessageBuffer());
            Assert.True(item.IsUnlock && item.IsNew);
            Assert.Same(item, bag.InventoryMsg.UnlockItems["bagAvatar"]);
            Assert.Equal(new[] { "IsUnlock" }, changes);
            Assert.Single(added);

            var state = new State();
            state.AchivementMissionItems.Add(901, new MissionItem { MissionID = 901, CurrentValue = 1 });
            ClientService.Instance.RaisePushStateDataEvent(state.GetMessageBuffer());
            MissionItem mission;
            Assert.True(bag.AchivementMissionItems.TryGetValue(901, out mission));
            changes.Clear();
            mission.PropertyChanged += (sender, name) => { Assert.Same(mission, sender); changes.Add(name); };
            // Both fields are changed on the held message before one push. The expected list shows
            // CurrentValue is applied before State.
            state.AchivementMissionItems[901].CurrentValue = 3;
            state.AchivementMissionItems[901].State = MissionState.Completed;
            ClientService.Instance.RaisePushStateDataEvent(state.GetMessageBuffer());
            Assert.Equal(new[] { "CurrentValue", "State" }, changes);
            MissionItem kept;
            Assert.True(bag.AchivementMissionItems.TryGetValue(901, out kept) && kept == mission);

            // A push with an empty mission table removes 901, so the bag drops missions that are
            // absent from a push rather than keeping them.
            ClientService.Instance.RaisePushStateDataEvent(new State().GetMessageBuffer());
            Assert.False(bag.AchivementMissionItems.ContainsKey(901));
        }
    }
}
