/*
 * Each test opens a ServerFixture, sends requests through f.Server and checks two things: the
 * result codes from ClientService reply events, collected in call order, and the player, inventory
 * and state that the fixture exposes. The Saved* records are the data the server reads. Writing a
 * field there, such as moving a time to ServerFixture.Yesterday or setting a gold balance, changes
 * what the next request sees without playing up to it. The expected numbers follow from the game
 * data tables. The traces below show how each one adds up from the fixture's starting gold of 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.ColorRoad;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LocalServerServiceTests
    {
        static ClientService Client { get { return ClientService.Instance; } }

        [Fact]
        public void BeginGameGrantsDefaultsBuildsMissionsAndResetsOnANewDay()
        {
            using (var f = new ServerFixture())
            {
                Assert.Equal(new[] { "Asset1", "Avatar1", "Label1" }, f.Inventory.UnlockItems.Keys.OrderBy(k => k));
                Assert.Equal(new[] { 101, 102 }, f.Inventory.MissionItems.Keys.OrderBy(k => k));
                Assert.Equal(new[] { 201, 202, 203, 204, 205 }, f.State.AchivementMissionItems.Keys.OrderBy(k => k));
                Assert.Equal(3, f.State.DailyMissionItems.Count);
                Assert.Equal(new object[] { 1, "Avatar1", "ICON_qizi_1" }, new object[] { f.Player.Level, f.Player.CurrentAvatar, f.Player.FlagName });

                // One gacha open and the edits to the saved records stand in for play earlier the
                // same day. GetPlayerData then BeginGame runs the start sequence again.
                f.Server.OpenGachaBox();
                f.SavedPlayer.FreeTermlyTimes = 3;
                f.SavedState.DailyMissionItems[302].State = MissionState.Claimed;
                f.Server.GetPlayerData();
                f.Server.BeginGame();
                // A start on the same day keeps the daily counters and the claimed mission:
                // GachaBoxTimes stays 1 and FreeTermlyTimes stays 3.
                Assert.Equal(new[] { 1, 3 }, new[] { f.Player.GachaBoxTimes, f.Player.FreeTermlyTimes });
                Assert.Equal(MissionState.Claimed, f.State.DailyMissionItems[302].State);

                // Moving the last start to yesterday makes the next BeginGame a new day. Both
                // counters fall to 0, and three daily missions are set up again, all Uncompleted.
                f.SavedPlayer.LastStartGameTime = ServerFixture.Yesterday;
                f.Server.GetPlayerData();
                f.Server.BeginGame();
                Assert.Equal(new[] { 0, 0 }, new[] { f.Player.GachaBoxTimes, f.Player.FreeTermlyTimes });
                Assert.Equal(3, f.State.DailyMissionItems.Count);
                Assert.All(f.State.DailyMissionItems.Values, m => Assert.Equal(MissionState.Uncompleted, m.State));
            }
        }

        [Fact]
        public void SignInPaysDayByDayOncePerDayAndTheDoubleOnlyOnce()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<DailyRewardResult>();
                // Both ClaimDailyReward and ClaimSignInReward answer on this event, so six calls
                // give six results.
                Client.ReplyClaimDailyRewardEvent += (r, message) => results.Add(r);
                f.Server.ClaimDailyReward();
                // A second claim on the same day is refused. Moving LastSignInTime back allows the
                // third. Days 1 and 2 together pay 200 gold.
                f.Server.ClaimDailyReward();
                f.SavedPlayer.LastSignInTime = ServerFixture.Yesterday;
                f.Server.ClaimDailyReward();
                Assert.Equal(new object[] { 200L, 2 }, new object[] { f.Player.Gold, f.Player.SignInDays });

                // SignInDays 6 makes the next claim day 7. That claim unlocks Avatar5 and, as the
                // later total of 500 shows, pays no gold.
                f.SavedPlayer.SignInDays = 6;
                f.SavedPlayer.LastSignInTime = ServerFixture.Yesterday;
                f.Server.ClaimDailyReward();
                Assert.True(f.Inventory.UnlockItems["Avatar5"].IsUnlock);

                // Day 3 pays 150 gold, doubled.
                f.SavedPlayer.SignInDays = 2;
                f.SavedPlayer.LastSignInTime = ServerFixture.Yesterday;
                // The doubled day 3 gives 200 + 150 × 2 = 500 gold, and SignInDays goes from 2 to
                // 3.
                f.Server.ClaimSignInReward(true);
                // The second doubled claim is refused even though LastSignInTime was moved back
                // again, so gold and SignInDays stay at 500 and 3.
                f.SavedPlayer.LastSignInTime = ServerFixture.Yesterday;
                f.Server.ClaimSignInReward(true);
                Assert.Equal(new object[] { 500L, 3 }, new object[] { f.Player.Gold, f.Player.SignInDays });
                Assert.Equal(new[] { DailyRewardResult.Success, DailyRewardResult.AlreadyClaimed, DailyRewardResult.Success,
                    DailyRewardResult.Success, DailyRewardResult.Success, DailyRewardResult.AlreadyClaimed }, results);
            }
        }

        [Fact]
        public void UnlockItemsSpendsGoldCountsAdViewsAndRefusesBadRequests()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<InventoryResult>();
                Client.ReplyUnlockItemsEvent += (r, id, type) => results.Add(r);
                // With no gold the purchase fails. At 150 gold it succeeds and leaves 50, so
                // Avatar2 costs 100. Buying it again answers AlreadyBought and takes nothing.
                f.Server.UnlockItems("Avatar2", ItemType.Avatar, 1);
                f.SavedPlayer.Gold = 150;
                f.Server.UnlockItems("Avatar2", ItemType.Avatar, 1);
                f.Server.UnlockItems("Avatar2", ItemType.Avatar, 1);
                Assert.Equal(50, f.Player.Gold);
                Assert.True(f.Inventory.UnlockItems["Avatar2"].IsUnlock);

                // Avatar3 takes two calls: the first answers Success but leaves it locked, and the
                // second unlocks it.
                f.Server.UnlockItems("Avatar3", ItemType.Avatar, 1);
                Assert.False(f.Inventory.UnlockItems["Avatar3"].IsUnlock);
                f.Server.UnlockItems("Avatar3", ItemType.Avatar, 1);
                Assert.True(f.Inventory.UnlockItems["Avatar3"].IsUnlock);

                // An unknown avatar id and an empty head-label id both answer InvalidItemID.
                f.Server.UnlockItems("Nope", ItemType.Avatar, 1);
                f.Server.UnlockItems("", ItemType.HeadLabel, 1);
                f.Server.UnlockItems("Scene2", ItemType.GameScene, 1);
                Assert.Equal(new[] { InventoryResult.NotEnoughGold, InventoryResult.Success, InventoryResult.AlreadyBought,
                    InventoryResult.Success, InventoryResult.Success, InventoryResult.InvalidItemID,
                    InventoryResult.InvalidItemID, InventoryResult.Success }, results);
            }
        }

        [Fact]
        public void SelectTakesOwnedOrTimeLimitedAvatarsAndTogglesTheHeadLabel()
        {
            using (var f = new ServerFixture())
            {
                var avatar = new List<SelectionResult>();
                var label = new List<SelectionResult>();
                Client.ReplySelectPlayerAvatarEvent += avatar.Add;
                Client.ReplySelectPlayerHeadLabelEvent += label.Add;
                // Avatar2 is not owned, so selecting it fails. Claiming Termly1 makes Avatar9
                // selectable.
                f.Server.SelectPlayerAvatar("Avatar2");
                f.Server.ClaimTermlyReward("Termly1", ItemType.Avatar, 1);
                f.Server.SelectPlayerAvatar("Avatar9");
                Assert.Equal("Avatar9", f.Player.CurrentAvatar);
                // An UnlockTime in the past makes RefreshTermlyState end Termly1, after which
                // Avatar9 is refused again. Avatar1 can still be selected.
                f.SavedInventory.TermlyItems["Termly1"].UnlockTime = DateTime.Now.AddMinutes(-1);
                f.Server.RefreshTermlyState();
                f.Server.SelectPlayerAvatar("Avatar9");
                f.Server.SelectPlayerAvatar("Avatar1");
                Assert.Equal("Avatar1", f.Player.CurrentAvatar);

                f.Server.SelectPlayerHeadLabel("Label1");
                Assert.Equal("Label1", f.Player.CurrentHeadLabel);
                // Selecting the current head label again clears it to an empty string. Label2 is
                // not owned and is refused.
                f.Server.SelectPlayerHeadLabel("Label1");
                Assert.Equal("", f.Player.CurrentHeadLabel);
                f.Server.SelectPlayerHeadLabel("Label2");
                Assert.Equal(new[] { SelectionResult.InvalidID, SelectionResult.Success, SelectionResult.InvalidID, SelectionResult.Success }, avatar);
                Assert.Equal(new[] { SelectionResult.Success, SelectionResult.Success, SelectionResult.InvalidID }, label);
            }
        }

        [Fact]
        public void GachaBoxIsFreeTwiceADayThenCostsAndNeverDrawsAnOwnedAvatar()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<InventoryResult>();
                var boxes = new List<string>();
                Client.ReplyOpenGachaBoxEvent += (r, box) => { results.Add(r); boxes.Add(box); };
                // The first two opens of the day cost nothing. Each reward is checked against its
                // box: currency adds Amount to gold, and any other reward unlocks its ItemID.
                for (int i = 0; i < 2; i++)
                {
                    long gold = f.Player.Gold;
                    f.Server.OpenGachaBox();
                    Reward reward = GameDataSet.Instance.GetGachaBoxData(boxes[i]).Reward;
                    if (reward.ItemType == ItemType.Currency)
                        Assert.Equal(gold + reward.Amount, f.Player.Gold);
                    else
                        Assert.True(f.Inventory.UnlockItems[reward.ItemID].IsUnlock);
                }
                // At 29 gold the open is refused. The refused call still adds an entry to boxes,
                // so the next paid open is boxes[3].
                f.SavedPlayer.Gold = 29;
                f.Server.OpenGachaBox();

                // Once Avatar8 and Label6 are owned, only Box1 and Box2 can be drawn, as the last
                // check shows.
                f.Server.ClaimReward("Avatar8", ItemType.Avatar, 1);
                f.Server.ClaimReward("Label6", ItemType.HeadLabel, 1);
                f.SavedPlayer.Gold = 30;
                f.Server.OpenGachaBox();
                // 30 gold − 30 for the open + Amount = Amount. So a paid open costs exactly 30,
                // and this box pays currency.
                Assert.Equal(GameDataSet.Instance.GetGachaBoxData(boxes[3]).Reward.Amount, f.Player.Gold);
                f.SavedPlayer.Gold = 1000;
                // 1000 gold covers ten opens at 30 each even if no box pays gold.
                for (int i = 0; i < 10; i++)
                    f.Server.OpenGachaBox();
                Assert.Equal(new[] { InventoryResult.Success, InventoryResult.Success, InventoryResult.NotEnoughGold }, results.Take(3));
                Assert.All(results.Skip(3), r => Assert.Equal(InventoryResult.Success, r));
                Assert.All(boxes.Skip(3), box => Assert.Contains(box, new[] { "Box1", "Box2" }));
            }
        }

        [Fact]
        public void TermlyAvatarsThreeADayAfterTheCooldownAndExpire()
        {
            using (var f = new ServerFixture())
            {
                var free = new List<InventoryResult>();
                var claimed = new List<InventoryResult>();
                Client.ClaimFreeTermlyAvatarEvent += (r, id) => free.Add(r);
                Client.ReplyClaimTermlyRewardEvent += claimed.Add;
                // The first free claim creates a single termly item in state New. The next claim
                // hits the cooldown until NextFreeTermlyTime is set to now.
                f.Server.ClaimFreeTermlyAvatar();
                Assert.Equal(TermlyState.New, f.Inventory.TermlyItems.Values.Single().State);
                f.Server.ClaimFreeTermlyAvatar();
                f.SavedPlayer.NextFreeTermlyTime = DateTime.Now;
                // Claiming Termly2 counts toward the same limit of three as the free claims. With
                // 510, 514 and 516, FreeTermlyTimes reaches 3 and 518 is refused.
                f.Server.ClaimTermlyReward("Termly2", ItemType.Avatar, 1);
                f.SavedPlayer.NextFreeTermlyTime = DateTime.Now;
                f.Server.ClaimFreeTermlyAvatar();
                f.SavedPlayer.NextFreeTermlyTime = DateTime.Now;
                f.Server.ClaimFreeTermlyAvatar();
                // After the limit, Termly1 answers MaxCaimedTimes on the free-avatar event, while
                // Nope answers InvalidItemID on the claim event. This is why free holds five
                // results and claimed holds two.
                f.Server.ClaimTermlyReward("Termly1", ItemType.Avatar, 1);
                f.Server.ClaimTermlyReward("Nope", ItemType.Avatar, 1);
                Assert.Equal(3, f.Player.FreeTermlyTimes);
                Assert.Equal(new[] { InventoryResult.Success, InventoryResult.CountDownTimeNotReach, InventoryResult.Success,
                    InventoryResult.MaxCaimedTimes, InventoryResult.MaxCaimedTimes }, free);
                Assert.Equal(new[] { InventoryResult.Success, InventoryResult.InvalidItemID }, claimed);

                // Every UnlockTime is set one second in the past, so a single refresh marks all
                // items OverTime.
                foreach (TermlyItem item in f.SavedInventory.TermlyItems.Values)
                    item.UnlockTime = DateTime.Now.AddSeconds(-1);
                f.Server.RefreshTermlyState();
                Assert.All(f.Inventory.TermlyItems.Values, t => Assert.Equal(TermlyState.OverTime, t.State));
            }
        }

        [Fact]
        public void KpisCompleteMissionsWhoseRewardIsPaidOnce()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<MissionResult>();
                Client.ReplyClaimMissionRewardEvent += results.Add;
                // Claiming before the mission is complete answers UncompletedMission.
                f.Server.ClaimMissionReward(201, MissionType.Achivement);
                // Objective values add up. 1 completes achievement 201 but not daily 302. 2 more
                // make 3, which completes 302 and sets 202 to 3 without completing it.
                f.Server.UpdateObjectiveState(KPIType.StartGameTimes, 1);
                Assert.Equal(MissionState.Completed, f.State.AchivementMissionItems[201].State);
                Assert.Equal(MissionState.Uncompleted, f.State.DailyMissionItems[302].State);
                f.Server.UpdateObjectiveState(KPIType.StartGameTimes, 2);
                Assert.Equal(MissionState.Completed, f.State.DailyMissionItems[302].State);
                Assert.Equal(3, f.State.AchivementMissionItems[202].CurrentValue);
                // Unlock mission 102 (3 games) opens Scene2, whose count is posted from inside the completion.
                Assert.True(f.Inventory.UnlockItems["Scene2"].IsUnlock);

                // 201 pays once and then answers AlreadyClaimed. 302 also pays, and 150 gold is
                // the sum of the two rewards. 202 at 3 is still uncompleted, and 999 is unknown.
                f.Server.ClaimMissionReward(201, MissionType.Achivement);
                f.Server.ClaimMissionReward(201, MissionType.Achivement);
                f.Server.ClaimMissionReward(302, MissionType.DailyMission);
                f.Server.ClaimMissionReward(202, MissionType.Achivement);
                f.Server.ClaimMissionReward(999, MissionType.DailyMission);
                Assert.Equal(150, f.Player.Gold);
                Assert.Equal(MissionState.Claimed, f.State.AchivementMissionItems[201].State);
                Assert.Equal(new[] { MissionResult.UncompletedMission, MissionResult.Success, MissionResult.AlreadyClaimed,
                    MissionResult.Success, MissionResult.UncompletedMission, MissionResult.InvalidMissionID }, results);
            }
        }

        [Fact]
        public void SettlementsPayTheRankRewardAndLevelUpByTheTable()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<SettlementResult>();
                Client.ReplyGameOverSettlementEvent += results.Add;
                Client.ReplySoloGameOverSettlementEvent += (r, id) => results.Add(r);
                Client.ReplyBattleRoyaleStatisticEvent += (r, id) => results.Add(r);
                // progress reads level, exp within the level, total exp and gold, so each check
                // shows what one settlement paid.
                Func<object[]> progress = () => new object[] { f.Player.Level, f.Player.CurrentLevelExp, f.Player.TotalExp, f.Player.Gold };

                // Rank 1 in a normal game pays 100 exp and 50 gold. 100 exp is enough for level 2,
                // leaving 0.
                f.Server.GameOverSettlement(1, false);
                Assert.Equal(new object[] { 2, 0, 100, 50L }, progress());
                // Unlock mission 101 (level 2) grants Avatar4.
                Assert.True(f.Inventory.UnlockItems["Avatar4"].IsUnlock);
                // Solo rank 2 pays 100 exp and 40 gold. That is not enough to leave level 2.
                f.Server.SoloGameOverSettlement(2, false);
                Assert.Equal(new object[] { 2, 100, 200, 90L }, progress());
                // Battle royale rank 1 pays 200 exp and 100 gold. 100 + 200 = 300 at level 2,
                // minus the 200 that level needs, gives level 3 with 100.
                f.Server.BattleRoyaleStatistic(1, false);
                Assert.Equal(new object[] { 3, 100, 400, 190L }, progress());

                // Rank 99 is refused by all three settlements with InvalidID, and progress does
                // not change.
                f.Server.GameOverSettlement(99, false);
                f.Server.SoloGameOverSettlement(99, false);
                f.Server.BattleRoyaleStatistic(99, true);
                Assert.Equal(new object[] { 3, 100, 400, 190L }, progress());
                Assert.Equal(new[] { SettlementResult.Success, SettlementResult.Success, SettlementResult.Success,
                    SettlementResult.InvalidID, SettlementResult.InvalidID, SettlementResult.InvalidID }, results);
            }
        }

        [Fact]
        public void PlayerRequestsRewardRenameFlagAndVirtualHeads()
        {
            using (var f = new ServerFixture())
            {
                var normal = new List<InventoryResult>();
                var names = new List<AccountResult>();
                var flags = new List<SelectionResult>();
                var heads = new List<VirtualHeadData>();
                Client.ReplyClaimNormalRewardEvent += (count, r) => normal.Add(r);
                Client.ReplySetUsernameEvent += names.Add;
                Client.ReplyChangePlayerFlagEvent += (r, flag) => flags.Add(r);
                Client.ReplyRandomVirtualHeadEvent += (r, data) => heads.Add(data);

                // The normal reward pays once, and the second call answers InvalidPayment. 40 + 60
                // from ClaimReward gives 100 gold.
                f.Server.ClaimNormalReward(40);
                f.Server.ClaimNormalReward(40);
                f.Server.ClaimReward(string.Empty, ItemType.Currency, 60);
                Assert.Equal(new[] { InventoryResult.Success, InventoryResult.InvalidPayment }, normal);
                Assert.Equal(100, f.Player.Gold);

                // An accepted name is also written to PlayerCharacter. The empty name is refused.
                Assert.Null(PlayerCharacter.Instance.PlayerName);
                f.Server.SetUsername("");
                f.Server.SetUsername("Ann");
                Assert.Equal(new[] { AccountResult.InvalidUsername, AccountResult.Success }, names);
                Assert.Equal("Ann", PlayerCharacter.Instance.PlayerName);

                f.Server.ChangePlayerFlag("ICON_qizi_2");
                Assert.Equal(new[] { SelectionResult.Success }, flags);
                Assert.Equal("ICON_qizi_2", f.Player.FlagName);

                // The first call draws four distinct indexes from 0 to 199 and stores them on the
                // player. The second call returns that same list instead of drawing again.
                f.Server.RandomVirtualHead();
                List<int> drawn = heads[0].headIconsIndex.ToList();
                f.Server.RandomVirtualHead();
                Assert.Equal(4, drawn.Distinct().Count());
                Assert.All(drawn, i => Assert.InRange(i, 0, 199));
                Assert.Equal(drawn, heads[1].headIconsIndex);
                Assert.Equal(drawn, f.Player.VirtualHeadIcons.headIconsIndex);
            }
        }

        [Fact]
        public void StartGameCountsAChangedAvatarAndTutorialValuesComeBack()
        {
            using (var f = new ServerFixture())
            {
                // replies collects the four answers in call order: set and get of the state, then
                // set and get of the flag.
                var replies = new List<object>();
                Client.ReplySetTutorialStateEvent += (r, value) => replies.Add(value);
                Client.ReplyGetTutorialStateEvent += value => replies.Add(value);
                Client.ReplySetTutorialFlagEvent += (r, value) => replies.Add(value);
                Client.ReplyGetTutorialFlagEvent += value => replies.Add(value);

                // Starting Scene1 records it as the current scene. Achievement 205 completes only
                // on a later start after the avatar has changed to Avatar8.
                f.Server.SatrtGame("Scene1");
                Assert.Equal(MissionState.Uncompleted, f.State.AchivementMissionItems[205].State);
                Assert.Equal("Scene1", f.Player.CurrentSceneId);
                f.Server.ClaimReward("Avatar8", ItemType.Avatar, 1);
                f.Server.SelectPlayerAvatar("Avatar8");
                f.Server.SatrtGame("Scene1");
                Assert.Equal(MissionState.Completed, f.State.AchivementMissionItems[205].State);

                f.Server.SetTutorialState(5);
                f.Server.GetTutorialState();
                f.Server.SetTutorialFlag(6u);
                f.Server.GetTutorialFlag();
                Assert.Equal(new object[] { 1, 1, 6u, 6u }, replies);
            }
        }

        [Fact]
        public void GameTimeMissionAndMidnightResetFireOnTheFrameLoop()
        {
            using (var f = new ServerFixture())
            {
                f.Server.OpenGachaBox();
                // The seconds left until midnight are taken before any frame runs.
                double toMidnight = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
                // Mission 301 wants 10 minutes of play; within them of midnight the reset would replace it.
                if (toMidnight > 700)
                {
                    // 599 + 2 = 601 seconds, so the 600 seconds that mission 301 needs are passed
                    // only in the second frame.
                    Engine.Frame(599);
                    Assert.Equal(MissionState.Uncompleted, f.State.DailyMissionItems[301].State);
                    Engine.Frame(2);
                    Assert.Equal(MissionState.Completed, f.State.DailyMissionItems[301].State);
                }
                Assert.Equal(1, f.Player.GachaBoxTimes);
                // One frame long enough to pass midnight by 2 seconds runs the daily reset.
                // GachaBoxTimes returns to 0 and the daily missions are all Uncompleted.
                Engine.Frame((float)toMidnight + 2);
                Assert.Equal(0, f.Player.GachaBoxTimes);
                Assert.All(f.State.DailyMissionItems.Values, m => Assert.Equal(MissionState.Uncompleted, m.State));
            }
        }

        [Fact]
        public void TheSaveLastsAcrossShutdownAndInit()
        {
            using (var f = new ServerFixture())
            {
                var results = new List<DailyRewardResult>();
                Client.ReplyClaimDailyRewardEvent += (r, message) => results.Add(r);
                f.Server.SetUsername("Ann");
                f.Server.ClaimDailyReward();
                // The daily mission ids and the saved Player object are kept to compare with after
                // the restart.
                int[] daily = f.State.DailyMissionItems.Keys.ToArray();
                Player before = f.SavedPlayer;
                // EndGame and Shutdown end the session before f.Start loads it again from the
                // save.
                f.Server.EndGame();
                f.Server.Shutdown();

                f.Start();
                // A new Player object holding the old values shows the data was read back from the
                // save.
                Assert.NotSame(before, f.SavedPlayer);
                Assert.Equal(new object[] { "Ann", 100L, 1 }, new object[] { f.Player.Username, f.Player.Gold, f.Player.SignInDays });
                Assert.Equal(daily, f.State.DailyMissionItems.Keys);
                Assert.True(f.Inventory.UnlockItems["Avatar1"].IsUnlock);
                // The claim day survives the restart, so a second claim on the same day is
                // refused.
                f.Server.ClaimDailyReward();
                Assert.Equal(new[] { DailyRewardResult.Success, DailyRewardResult.AlreadyClaimed }, results);
            }
        }
    }
}
