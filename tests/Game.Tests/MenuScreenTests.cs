/*
 * Tests the skin, gacha, achievement, daily-mission and asset screens through HostRun commands,
 * reading results from the bound view models, the player message and MessageBoxManager's box list.
 * Start and Server are the two ways a test changes state from outside the user interface. Start
 * edits the save JSON before the game starts on it. Server edits the server's player record and
 * pushes it to a game that is already running. Goal, Mission and Select turn ids into the list
 * positions that the commands take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The skin, gacha, achievement, daily-mission and assets screens, driven as a user drives them.
    /// </summary>
    public class MenuScreenTests
    {
        /// <summary>
        /// The binding source name is the view model's type name, so View&lt;AvatarViewModel&gt;()
        /// fetches "AvatarViewModel".
        /// </summary>
        static T View<T>() { return (T)BindingManager.Instance.GetSource(typeof(T).Name); }
        static AvatarViewModel Avatars { get { return View<AvatarViewModel>(); } }
        static PlayerMessage Player { get { return PlayerCharacter.Instance.PlayerMsg; } }
        static string State { get { return ScreenManagerEx.Instance.CurrentState; } }
        /// <summary>
        /// The last entry of Boxes is taken as the box on top.
        /// </summary>
        static string TopBox { get { return MessageBoxManager.Instance.Boxes.Last().Key; } }

        /// <summary>The top box and what it shows.</summary>
        static string Shows
        {
            get
            {
                var args = MessageBoxManager.Instance.Boxes.Last().Value;
                // Null fields are dropped, so the result holds only the fields the box set, such
                // as "HintMessageBox: " followed by its text.
                return TopBox + ": " + string.Join(" ", new[] { args.messageText, args.count, args.iconName, args.frameBgName }.Where(text => text != null));
            }
        }

        /// <summary>The save of a game started before (in folder, else here), edited, and the game started on it.</summary>
        static HostRun Start(Action<JObject> edit, string folder = null)
        {
            // With no folder, a throwaway run creates a fresh save and is disposed before that
            // save is edited.
            if (folder == null)
            {
                using (var run = new HostRun())
                    folder = run.Folder;
            }
            HostRun.EditSave(folder, edit);
            return new HostRun(folder);
        }

        /// <summary>The server's player, edited and pushed: what a user would get elsewhere.</summary>
        static void Server(Action<Player> edit)
        {
            // SyncPlayer pushes the edited record to the game. The test then sees the change as if
            // it came from the server.
            edit(DatabaseService.Instance.FindPlayer());
            LocalServerService.Instance.SyncPlayer();
        }

        /// <summary>The ids a collection view shows, in its order.</summary>
        static IEnumerable<string> Shown(IEnumerable<AvatarItemModel> items)
        {
            // Items with a negative Index are left out as not shown. The others are ordered by
            // Index.
            return items.Where(item => item.Index >= 0).OrderBy(item => item.Index).Select(item => item.ItemID);
        }

        static void Select(HostRun run, string avatar)
        {
            run.Do("AvatarViewModel.SelectedIndex = " + Avatars.avatarContainer[avatar].IndexOfAvatarList);
        }

        static string Goal(int id)
        {
            // The row is found by counting the rows before the mission id, so if 201 is first the
            // command is "AchivementViewModel.AchivementList[0].SelectCommand". An id that is not
            // listed gives the list's length, one past the end.
            return "AchivementViewModel.AchivementList[" + View<AchivementViewModel>().AchivementList.TakeWhile(goal => goal.NestData.MissionID != id).Count() + "].SelectCommand";
        }

        static string Mission(int id)
        {
            // This works as Goal does, for the daily mission list.
            return "DailyMissionViewModel.DailyMissionList[" + View<DailyMissionViewModel>().DailyMissionList.TakeWhile(mission => mission.NestData.MissionID != id).Count() + "].SelectCommand";
        }

        [Fact]
        public void TheSkinMenuSortsAndSellsAvatarsForGoldOrAdViewsAndTheCarouselWearsOwnedOnes()
        {
            using (var run = Start(save => save["player"]["Gold"] = 80))
            {
                // Before the panel opens, the list shows only the owned Avatar1.
                Assert.Equal(new[] { "Avatar1" }, Shown(Avatars.AvatarList));
                run.Do("MainMenuViewModel.EnterAvatarPanel");
                // Ad avatars first, then KPI ones, then owned before locked, then by unlock type.
                Assert.Equal(new[] { "Avatar3", "Avatar4", "Avatar1", "Avatar2", "Avatar9", "Avatar10", "Avatar5", "Avatar7", "Avatar6", "Avatar8" },
                    Shown(Avatars.AvatarList));

                // Avatar2 costs 100 (the gold goes from 120 to 20), so 80 gold is too little and a
                // hint box shows. The box is dismissed before the server adds gold.
                Select(run, "Avatar2");
                run.Do("AvatarViewModel.BuyAvatarCommand");
                Assert.Equal("HintMessageBox: 钻石不足", Shows);
                run.Do("box yes");
                Server(player => player.Gold = 120);
                run.Do("AvatarViewModel.BuyAvatarCommand");
                // One frame lets the unlock result arrive, which plays the unlock effect and sound
                // and puts on the bought avatar.
                run.Do("frames 1");
                Assert.Equal(20, Player.Gold);
                Assert.True(ParticleController.Instance.unlockFx.isPlaying);
                Assert.Equal("UnlockStory", GameAudioManager.Instance.singleAudioName);
                Assert.Equal("Avatar2", Player.CurrentAvatar);

                // The ad avatar wants two views; after one it is neither owned nor worn.
                Select(run, "Avatar3");
                run.Do("AvatarViewModel.BuyAvatarCommand");
                run.Do("frames 1");
                Assert.False(Avatars.CurrentAvatarItem.IsUnlcok);
                Assert.Equal("Avatar2", Player.CurrentAvatar);
                run.Do("AvatarViewModel.BuyAvatarCommand");
                run.Do("frames 1");
                Assert.True(Avatars.CurrentAvatarItem.IsUnlcok);
                Assert.Equal("Avatar3", Player.CurrentAvatar);
                // A failed unlock (Avatar2 is already bought) selects nothing.
                ClientService.Instance.ServerService.UnlockItems("Avatar2", ItemType.Avatar, 100);
                // Two frames let the failed reply arrive before the worn avatar is checked.
                run.Do("frames 2");
                Assert.Equal("Avatar3", Player.CurrentAvatar);

                run.Do("AvatarViewModel.ExitAvatarPanel");
                // After the panel closes, the list shows only owned avatars again, now three.
                Assert.Equal(new[] { "Avatar1", "Avatar2", "Avatar3" }, Shown(Avatars.AvatarList));
                // The carousel's index 0 is Avatar1. Choosing it puts on Avatar1 in both the view
                // and the player message.
                run.Do("AvatarViewModel.EquipedIndex = 0");
                run.Do("frames 1");
                Assert.Equal("Avatar1", Avatars.CurrentEquiped.ItemID);
                Assert.Equal("Avatar1", Player.CurrentAvatar);
            }
        }

        [Fact]
        public void ATimeLimitedAvatarIsWornWhileItCountsDownAndGoesWhenItExpires()
        {
            // A free time-limited avatar lasts an hour; this one has 20 seconds left.
            using (var run = Start(save =>
            {
                // UnlockTime is set 20 seconds ahead, and the entry is OnTime, with Avatar10 worn.
                save["inventory"]["TermlyItems"]["Termly2"] = JObject.FromObject(new { ItemID = "Termly2", RefID = "Avatar10", State = TermlyState.OnTime, UnlockTime = DateTime.Now.AddSeconds(20) });
                save["player"]["CurrentAvatar"] = "Avatar10";
            }))
            {
                Assert.Equal(new[] { "Avatar1", "Avatar10" }, Shown(Avatars.AvatarList));
                Assert.Equal("Avatar10", Avatars.CurrentEquiped.ItemID);
                // CountDown parses as a TimeSpan. Two seconds later it must be smaller.
                TimeSpan left = TimeSpan.Parse(Avatars.CountDown);
                run.Do("seconds 2");
                Assert.True(TimeSpan.Parse(Avatars.CountDown) < left);

                // Twenty more seconds passes the end (22 in all). The avatar leaves the list, and
                // Avatar1 is worn again in the view and in the player message.
                run.Do("seconds 20");
                Assert.Equal(new[] { "Avatar1" }, Shown(Avatars.AvatarList));
                Assert.Equal("Avatar1", Avatars.CurrentEquiped.ItemID);
                Assert.Equal("Avatar1", Player.CurrentAvatar);
            }
        }

        [Fact]
        public void UnlockWaySendsEachAvatarToTheScreenThatUnlocksIt()
        {
            using (var run = new HostRun())
            {
                run.Do("MainMenuViewModel.EnterAvatarPanel");
                // Each row holds an avatar, the screen or box its unlock way opens, and the view
                // model whose command leaves it.
                foreach (var way in new[] {
                    new[] { "Avatar6", "AchivementPanel", "AchivementViewModel" }, new[] { "Avatar7", "DailyMissionPanel", "DailyMissionViewModel" },
                    new[] { "Avatar8", "GachaBoxPanel", "GachaBoxViewModel" }, new[] { "Avatar5", "SignInMenu", "SignInViewModel" },
                    new[] { "Avatar9", "TermlyAvatarMenu", "TermlyAvatarViewModel" } })
                {
                    Select(run, way[0]);
                    run.Do("AvatarViewModel.UnlockWayCommand");
                    // Names that end in "Panel" are screen states, read from State and left with
                    // BackCommand. The others are boxes, read from TopBox and closed with
                    // ExitCommand. Each time, the skin menu must come back.
                    bool panel = way[1].EndsWith("Panel");
                    Assert.Equal(way[1], panel ? State : TopBox);
                    run.Do(way[2] + (panel ? ".BackCommand" : ".ExitCommand"));
                    Assert.Equal("SkinMenu", State);
                }

                // Three free time-limited avatars a day.
                Server(player => player.FreeTermlyTimes = 3);
                // Avatar9, the last one selected, unlocks through the time-limited claim. With
                // three claims used, its unlock way is refused.
                Assert.EndsWith("cannot execute", run.Do("AvatarViewModel.UnlockWayCommand"));
            }
        }

        [Fact]
        public void TheHeadLabelTabBuysAHeadLabelAndPutsItOnAndTakesItOff()
        {
            using (var run = Start(save => save["player"]["Gold"] = 50))
            {
                run.Do("MainMenuViewModel.EnterAvatarPanel");
                run.Do("AvatarViewModel.SelectHeadLabelTable");
                AvatarItemModel label = Avatars.HeadLabelList.First(item => item.ItemID == "Label2");
                // HeadLabelSelectedIndex takes the item's Index in the head label list.
                run.Do("AvatarViewModel.HeadLabelSelectedIndex = " + label.Index);
                run.Do("AvatarViewModel.BuyHeadLabelCommand");
                Assert.True(label.IsUnlcok);

                // EquipHeadLabelCommand toggles. The first call puts on Label2, and the second
                // clears the label to an empty string.
                run.Do("AvatarViewModel.EquipHeadLabelCommand");
                Assert.Equal("Label2", Player.CurrentHeadLabel);
                Assert.True(label.IsEquiped);
                run.Do("AvatarViewModel.EquipHeadLabelCommand");
                Assert.Equal("", Player.CurrentHeadLabel);
                Assert.False(label.IsEquiped);
            }
        }

        [Fact]
        public void ANewlyUnlockedAvatarPopsUpTheGainedAvatarBoxAndIsWornOnceItIsDismissed()
        {
            using (var run = new HostRun())
            {
                // What a round's settlement posts when the player reaches level 2: Avatar4's KPI.
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.LevelTo, 2);
                // Two frames let the KPI event reach the game and open the box. Avatar4 is not
                // worn until the box is dismissed.
                run.Do("frames 2");
                Assert.Equal("GainedAvatarMessageBox: Avatar4", Shows);
                Assert.Equal("Avatar1", Avatars.CurrentEquiped.ItemID);
                run.Do("box yes");
                // With the gained-avatar box closed, the sign-in box opened at start is on top
                // again.
                Assert.Equal("SignInMenu", TopBox);
                Assert.Equal("Avatar4", Avatars.CurrentEquiped.ItemID);
                Assert.Equal("Avatar4", Player.CurrentAvatar);
            }
        }

        /// <summary>Frames until the gacha wheel has stopped and its box shows: the wheel's fastest and last turn in a frame, and its angle then.</summary>
        static float[] Spin(HostRun run)
        {
            var wheel = View<GachaBoxViewModel>().rotateGameObject.transform;
            float angle = wheel.rotation.eulerAngles.z, fastest = 0, turn = 0;
            // The loop stops when the reward box covers the sign-in box, or after 300 frames.
            for (int frame = 0; frame < 300 && TopBox == "SignInMenu"; frame++)
            {
                run.Do("frames 1");
                float next = wheel.rotation.eulerAngles.z;
                if (next != angle)
                    fastest = Math.Max(fastest, turn = (angle - next + 360) % 360);
                angle = next;
            }
            return new[] { fastest, turn, angle };
        }

        [Fact]
        public void TheGachaWheelSpinsThenPaysAndShowsTheDrawFreeTwiceADayThenFor30Gold()
        {
            // One draw has been used, so one free draw is left. The second draw costs 30 gold, and
            // the third fails for lack of gold.
            using (var run = Start(save => save["player"]["GachaBoxTimes"] = 1))
            {
                run.Do("MainMenuViewModel.OpenGachaBoxCommand");
                UnityEngine.Random.InitState(3);   // draws 50 gold
                run.Do("GachaBoxViewModel.OpenGachaBoxCommand");
                // While the wheel spins, both leaving and drawing again are refused.
                Assert.EndsWith("cannot execute", run.Do("GachaBoxViewModel.BackCommand"));
                Assert.EndsWith("cannot execute", run.Do("GachaBoxViewModel.OpenGachaBoxCommand"));
                Assert.Equal("SignInMenu", TopBox);
                // The wheel turns at most 500 degrees a second and slows down to a stop on the drawn
                // category: gold lies in 0-90 and 180-270 degrees.
                float[] stop = Spin(run);
                // stop[2] % 180 below 90 puts the resting angle in 0-90 or 180-270, the gold
                // areas. The second draw expects the other halves.
                Assert.True(stop[0] < 16.7 && stop[1] < 3 && stop[2] % 180 < 90, string.Join(" ", stop));
                Assert.Equal("MissionRewardMessageBox: 50 Currency", Shows);
                Assert.Equal(50, Player.Gold);
                run.Do("box yes");

                UnityEngine.Random.InitState(0);   // draws Label6
                run.Do("GachaBoxViewModel.OpenGachaBoxCommand");
                stop = Spin(run);
                Assert.True(stop[0] < 16.7 && stop[1] < 3 && stop[2] % 180 > 90, string.Join(" ", stop));
                Assert.Equal("MissionRewardMessageBox: Label6 HeadLabel", Shows);
                // This draw was paid for: 50 gold less 30 leaves 20, and Label6 is added to the
                // owned items.
                Assert.Equal(20, Player.Gold);
                Assert.True(BagManager.Instance.UnlockItemDictionary.ContainsKey("Label6"));
                run.Do("box yes");

                // The third draw finds 20 gold, below the price of 30. A toast about gold shows,
                // and the draw count ends at 3.
                run.Do("GachaBoxViewModel.OpenGachaBoxCommand");
                Assert.Contains("gold", run.Do("ToastViewModel.Description"));
                Assert.Equal(3, Player.GachaBoxTimes);
                run.Do("GachaBoxViewModel.BackCommand");
                Assert.Equal("MainMenu", State);
            }
        }

        [Fact]
        public void AchievementsShowCurrentGoalsClaimCompletedOnesAndSendOthersToTheirWay()
        {
            using (var run = Start(save =>
            {
                save["state"]["AchivementMissionItems"]["201"]["State"] = (int)MissionState.Completed;
                save["state"]["AchivementMissionItems"]["204"]["State"] = (int)MissionState.Completed;
            }))
            {
                var screen = View<AchivementViewModel>();
                Func<IEnumerable<int>> shown = () => screen.AchivementList.Where(goal => goal.Index >= 0).OrderBy(goal => goal.Index).Select(goal => goal.NestData.MissionID);
                run.Do("MainMenuViewModel.OpenAchivmentCommand");
                // The game tab shows the current goals. 201 is completed and 203 is not; 202 only
                // appears once 201 is claimed.
                Assert.Equal(new[] { 201, 203 }, shown());

                run.Do(Goal(201));
                Assert.Equal("MissionRewardMessageBox: 50 Currency", Shows);
                Assert.Equal(50, Player.Gold);
                run.Do("box yes");
                Assert.Equal(new[] { 202, 203 }, shown());
                // The claimed goal moves to the completed list, and the next goal in its line
                // takes its place.
                Assert.Equal(new[] { 201 }, screen.ComplatedAchivementList.Select(goal => goal.NestData.MissionID));

                run.Do("AchivementViewModel.PlayerTableCommand");
                Assert.Equal(new[] { 204, 205 }, shown());
                run.Do(Goal(204));
                Assert.Equal("MissionRewardMessageBox: Avatar6 Avatar", Shows);
                run.Do("box yes");
                Assert.Equal(new[] { 205 }, shown());

                // Goal 205 is not completed, so selecting it follows its way to the skin menu
                // instead of paying.
                run.Do(Goal(205));
                Assert.Equal("SkinMenu", State);
            }
        }

        [Fact]
        public void DailyMissionsShowTheDaysProgressClaimCompletedOnesAndChangeOnANewDay()
        {
            string folder;
            using (var run = Start(save =>
            {
                save["player"]["DailyLastGameDuration"] = "00:04:00";
                save["state"]["DailyMissionItems"]["302"]["State"] = (int)MissionState.Completed;
            }))
            {
                folder = run.Folder;
                var screen = View<DailyMissionViewModel>();
                Func<int, DailyMissionItemModel> mission = id => screen.DailyMissionList.First(model => model.NestData.MissionID == id);
                // Four minutes played today, however often the screen is opened.
                run.Do("MainMenuViewModel.OpenDailyMissionCommand");
                run.Do("DailyMissionViewModel.BackCommand");
                run.Do("MainMenuViewModel.OpenDailyMissionCommand");
                Assert.Equal(4, mission(301).CurrentValue);
                // The completed mission is at the top at index 0. Once claimed it moves to index
                // 2, and selecting it again is refused.
                Assert.Equal(0, mission(302).Index);

                run.Do(Mission(302));
                Assert.Equal("MissionRewardMessageBox: 100 Currency", Shows);
                Assert.Equal(100, Player.Gold);
                Assert.Equal(MissionState.Claimed, mission(302).MissionState);
                Assert.Equal(2, mission(302).Index);
                Assert.EndsWith("cannot execute", run.Do(Mission(302)));
            }

            // Moving the last game start back a day starts a new day. The list then matches the
            // state's mission ids in order, all Uncompleted with no progress.
            using (var run = Start(save => save["player"]["LastStartGameTime"] = DateTime.Now.AddDays(-1), folder))
            {
                var list = View<DailyMissionViewModel>().DailyMissionList;
                Assert.Equal(BagManager.Instance.StateMsg.DailyMissionItems.Keys.OrderBy(id => id), list.Select(model => model.NestData.MissionID));
                Assert.All(list, model => Assert.Equal(new object[] { MissionState.Uncompleted, 0 }, new object[] { model.MissionState, model.CurrentValue }));
            }
        }

        [Fact]
        public void TheAssetTabsFilterAndAnAssetIsUnlockedWithGoldUnlessClosedOwnedOrTooDear()
        {
            using (var run = Start(save => save["player"]["Gold"] = 400))
            {
                var screen = View<GameAssetsViewModel>();
                // Unlike Shown, this keeps the list order and only drops items with a negative
                // Index.
                Func<string[]> shown = () => screen.GameAssetsList.Where(asset => asset.Index >= 0).Select(asset => asset.AssetItemID).ToArray();
                Action<string> unlock = id =>
                {
                    run.Do("GameAssetsViewModel.GameAssetsList[" + screen.GameAssetsList.TakeWhile(asset => asset.AssetItemID != id).Count() + "].SelectCommand");
                    run.Do("GameAssetsViewModel.UnlockAssets");
                };
                run.Do("MainMenuViewModel.EnterAssetsPanel");
                Assert.Equal(new[] { "Asset1", "Asset2" }, shown());
                // Each tab must put its own asset first. Building comes last and returns to the
                // list the panel opened with.
                foreach (var tab in new[] { new[] { "Car", "Asset3" }, new[] { "Plant", "Asset4" }, new[] { "People", "Asset5" }, new[] { "Building", "Asset1" } })
                {
                    run.Do("GameAssetsViewModel.OnClick" + tab[0] + "Toggle");
                    Assert.Equal(tab[1], shown()[0]);
                }

                // Asset2 costs 200 (the gold goes from 400 to 200), and the unlock plays the asset
                // effect and sound.
                unlock("Asset2");
                Assert.True(ParticleController.Instance.unlockAssetsFx.isPlaying);
                Assert.Equal("UnlockStory", GameAudioManager.Instance.singleAudioName);
                Assert.Equal(200, Player.Gold);

                // Each refused unlock shows a hint box, which is dismissed before the next try.
                // The three cases are an asset already owned, one not yet open, and one the gold
                // cannot pay for.
                unlock("Asset2");
                Assert.Equal("HintMessageBox: 该物品已解锁！", Shows);
                run.Do("box yes");
                unlock("Asset5");
                Assert.Equal("HintMessageBox: 该物品暂未开放！", Shows);
                run.Do("box yes");
                Server(player => player.Gold = 10);
                unlock("Asset4");
                Assert.Equal("HintMessageBox: 钻石不足！", Shows);
            }
        }

        [Fact]
        public void ACompletedMissionShowsOnTheBadgesUntilItIsClaimed()
        {
            using (var run = Start(save =>
            {
                save["player"]["Gold"] = 100;
                // With Avatar1 from the start and Avatar3 added here, buying Avatar2 below makes
                // the third avatar owned.
                save["inventory"]["UnlockItems"]["Avatar3"] = JObject.FromObject(new { ItemID = "Avatar3", IsUnlock = true });
                save["state"]["AchivementMissionItems"]["201"]["State"] = (int)MissionState.Completed;
                save["state"]["DailyMissionItems"]["302"]["State"] = (int)MissionState.Completed;
            }))
            {
                var points = View<RedPointManager>();
                Func<int[]> badges = () => new[] { points.MainMenuAchivementCount, points.Achivement_GameCount, points.Achivement_PlayerCount, points.DailyMissionCount };
                // The badges are the main menu achievement count, the game and player achievement
                // tabs, and the daily missions.
                Assert.Equal(new[] { 1, 1, 0, 1 }, badges());
                // A third avatar completes goal 204.
                run.Do("MainMenuViewModel.EnterAvatarPanel");
                Select(run, "Avatar2");
                run.Do("AvatarViewModel.BuyAvatarCommand");
                // The main menu badge is the sum of the two achievement tabs: 1 + 1 = 2.
                Assert.Equal(new[] { 2, 1, 1, 1 }, badges());

                run.Do(Goal(201));
                run.Do(Goal(204));
                run.Do(Mission(302));
                // Claiming both goals and the mission clears every count and hides the main menu
                // achievement icon.
                Assert.Equal(new[] { 0, 0, 0, 0 }, badges());
                Assert.False(points.MainMenuAchivementIcon);
            }
        }
    }
}
