/*
 * Round-trips save data through its message buffers. A Player, Inventory or State is filled and
 * written with GetMessageBuffer. A fresh reader (PlayerMessage, another Inventory or
 * StateMessageEx) then deserializes the bytes, so each field can be compared with what was
 * written. The Player tests also pin DirtyFlags: one bit per field, set only when an assignment
 * changes a value.
 */
using System;
using Gravity.ColorRoad;
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        [Fact]
        public void PlayerWritesAllFieldsAndPlayerMessageReadsThemBack()
        {
            var day = new DateTime(2024, 5, 6, 7, 8, 9);
            var heads = new VirtualHeadData();
            // The icon indexes are compared as a sequence, so all three entries and their order
            // must survive the buffer.
            heads.headIconsIndex.AddRange(new[] { 3, 150, 7 });
            // A Gold of 5000000000 is above the int maximum of 2147483647, so it reads back intact
            // only if the whole 64-bit value is written. Diamond is negative.
            var player = new Player
            {
                UserID = "u1", Username = "Ann", UserIcon = "icon", Gold = 5000000000L, Diamond = -2,
                Level = 3, CurrentLevelExp = 40, TotalExp = 140, CurrentAvatar = "a2",
                CurrentHeadLabel = "label", CurrentSceneId = "s1", VirtualHeadIcons = heads,
                LastRewardTime = day, FlagName = "cn", LastSignInTime = day.AddDays(1), SignInDays = 4,
                LastTermlyRewardTime = day.AddDays(2), LastStartGameTime = day.AddDays(3),
                DailyFirstCloseTermlyPanel = true, GachaBoxTimes = 2, FreeTermlyTimes = 1,
                NextFreeTermlyTime = day.AddDays(4), LastGameUsedAvatarName = "a1",
                DailyLastGameDuration = TimeSpan.FromMinutes(12.5), DoubleSignInReward = true,
            };
            // Twenty-five properties are set above, and (1 << 25) - 1 is 33554431, which has the
            // low 25 bits all on. Every one of those assignments must mark its own flag.
            Assert.Equal((1 << 25) - 1, player.DirtyFlags);

            var read = new PlayerMessage();
            read.Deserialize(player.GetMessageBuffer());

            // The expected Diamond is boxed as -2L, and a boxed int would not be Equal to it, so
            // PlayerMessage must expose Diamond as a long.
            Assert.Equal(new object[] { "u1", "Ann", "icon", 5000000000L, -2L, 3, 40, 140, "a2", "label", "s1" },
                new object[] { read.UserID, read.Username, read.UserIcon, read.Gold, read.Diamond, read.Level,
                    read.CurrentLevelExp, read.TotalExp, read.CurrentAvatar, read.CurrentHeadLabel, read.CurrentSceneId });
            Assert.Equal(new[] { 3, 150, 7 }, read.VirtualHeadIcons.headIconsIndex);
            Assert.Equal(new object[] { day, "cn", day.AddDays(1), 4, day.AddDays(2), day.AddDays(3), true, 2, 1,
                    day.AddDays(4), "a1", TimeSpan.FromMinutes(12.5), true },
                new object[] { read.LastRewardTime, read.FlagName, read.LastSignInTime, read.SignInDays,
                    read.LastTermlyRewardTime, read.LastStartGameTime, read.DailyFirstCloseTermlyPanel,
                    read.GachaBoxTimes, read.FreeTermlyTimes, read.NextFreeTermlyTime,
                    read.LastGameUsedAvatarName, read.DailyLastGameDuration, read.DoubleSignInReward });
        }

        [Fact]
        public void PlayerMarksOnlyChangedFieldsAndNullStringsComeBackEmpty()
        {
            var player = new Player { Gold = 10 };
            // Clearing the flags after construction means the checks below see only later
            // assignments.
            player.DirtyFlags = 0;
            // Reassigning the same Gold and assigning null to a label never set must both leave
            // the flags at 0, because only real changes count.
            player.Gold = 10;
            player.CurrentHeadLabel = null;
            Assert.Equal(0, player.DirtyFlags);
            player.Level = 2;
            // Level alone gives 1 << 5, which is 32. That matches Level's sixth place in the field
            // order of the first test.
            Assert.Equal(1 << 5, player.DirtyFlags);

            var read = new PlayerMessage();
            read.Deserialize(player.GetMessageBuffer());
            // A null label reads back as an empty string, and the head icons as an empty, non-null
            // list.
            Assert.Equal("", read.CurrentHeadLabel);
            Assert.Empty(read.VirtualHeadIcons.headIconsIndex);
        }

        [Fact]
        public void InventoryWritesItsItemsAndAnotherInventoryReadsThemBack()
        {
            var inventory = new Inventory();
            inventory.AddUnlockItem("avatar1", 1);
            inventory.AddUnlockItem("avatar2", 3);
            inventory.MissionItems.Add(7, new MissionItem
            {
                MissionID = 7, CurrentValue = 12, State = MissionState.Completed, ComplateTime = new DateTime(2024, 1, 2, 3, 4, 5),
            });
            inventory.TermlyItems.Add("t1", new TermlyItem
            {
                ItemID = "t1", RefID = "avatar3", State = TermlyState.OnTime, UnlockTime = new DateTime(2024, 2, 3),
            });

            var read = new Inventory();
            // The reader starts with an entry of its own. The key check below shows that
            // Deserialize replaces the dictionary rather than merging into it.
            read.AddUnlockItem("stale", 1);
            read.Deserialize(inventory.GetMessageBuffer());

            // Keys are compared as an ordered sequence, so insertion order is kept through the
            // buffer.
            Assert.Equal(new[] { "avatar1", "avatar2" }, read.UnlockItems.Keys);
            var unlocked = read.UnlockItems["avatar1"];
            var locked = read.UnlockItems["avatar2"];
            // The item added with 1 comes back unlocked and new with 0 left. The one added with 3
            // comes back locked, not new, with 2 left.
            Assert.Equal(("avatar1", true, true, 0), (unlocked.ItemID, unlocked.IsUnlock, unlocked.IsNew, unlocked.UnlockRemainTimes));
            Assert.Equal(("avatar2", false, false, 2), (locked.ItemID, locked.IsUnlock, locked.IsNew, locked.UnlockRemainTimes));
            var mission = read.MissionItems[7];
            Assert.Equal((7, 12, MissionState.Completed, new DateTime(2024, 1, 2, 3, 4, 5)),
                (mission.MissionID, mission.CurrentValue, mission.State, mission.ComplateTime));
            var termly = read.TermlyItems["t1"];
            Assert.Equal(("t1", "avatar3", TermlyState.OnTime, new DateTime(2024, 2, 3)),
                (termly.ItemID, termly.RefID, termly.State, termly.UnlockTime));
        }

        [Fact]
        public void StateWritesItsItemsAndStateMessageReadsThemBack()
        {
            var state = new State();
            state.AddDailyRewardItem(1, DailyRewardState.AlreadyClaimed);
            state.AddDailyRewardItem(2, DailyRewardState.OutOfDate);
            // State is left unset here and comes back Uncompleted. On the next line CurrentValue
            // is left unset and comes back 0.
            state.AchivementMissionItems.Add(3, new MissionItem { MissionID = 3, CurrentValue = 1 });
            state.DailyMissionItems.Add(4, new MissionItem { MissionID = 4, State = MissionState.Claimed });

            var read = new StateMessageEx();
            read.Deserialize(state.GetMessageBuffer());

            Assert.Equal(new[] { 1, 2 }, read.DailyRewardItems.Keys);
            Assert.Equal((1, DailyRewardState.AlreadyClaimed), (read.DailyRewardItems[1].Day, read.DailyRewardItems[1].State));
            Assert.Equal((2, DailyRewardState.OutOfDate), (read.DailyRewardItems[2].Day, read.DailyRewardItems[2].State));
            var achievement = Assert.Single(read.AchivementMissionItems);
            Assert.Equal((3, 3, 1, MissionState.Uncompleted),
                (achievement.Key, achievement.Value.MissionID, achievement.Value.CurrentValue, achievement.Value.State));
            var daily = Assert.Single(read.DailyMissionItems);
            Assert.Equal((4, 4, 0, MissionState.Claimed), (daily.Key, daily.Value.MissionID, daily.Value.CurrentValue, daily.Value.State));
        }
    }
}
