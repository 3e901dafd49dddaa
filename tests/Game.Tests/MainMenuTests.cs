/*
 * Drives the main menu through HostRun, which starts the game on a save folder and takes text
 * commands. Reading a bound property answers "Name: value", "Name = value" sets it, and a command
 * answers "done" or ends in "cannot execute". "seconds" and "frames" advance game time. Many tests
 * start and dispose one run only to get a new save folder, edit its JSON with EditSave, then start
 * a second run on it. Results are checked both in the bound view models and in the player record
 * that DatabaseService holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Newtonsoft.Json.Linq;
using Xunit;
using static Game.Tests.HostRun;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds one instance per test and calls Dispose after it. Ad settings a test puts on
    /// the shared AdvertisementManager singleton therefore do not carry into the next test.
    /// </summary>
    public class MainMenuTests : IDisposable
    {
        /// <summary>The ads as they were before a test set them.</summary>
        public void Dispose()
        {
            AdvertisementManager.Instance.Available = true;
            AdvertisementManager.Instance.Result = AdsResult.Finished;
        }

        [Fact]
        public void AStartShowsThePlayerFromTheSaveAndBindsEveryMenuScreenWithoutErrors()
        {
            // The first run only creates a save. Its folder is kept after the run is disposed and
            // is started again below.
            string folder;
            using (var run = new HostRun())
                folder = run.Folder;
            EditSave(folder, save =>
            {
                save["player"]["Username"] = "Ann";
                save["player"]["Level"] = 5;
                save["player"]["TotalExp"] = 1150;
                save["player"]["CurrentLevelExp"] = 150;
            });

            // Standard output is captured for the whole run, start-up and quit included, so that
            // the checks at the end can look for logged errors.
            var output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                using (var run = new HostRun(folder))
                {
                    run.Do("seconds 3");
                    // Level 5 is the second icon with two stars; 150 of its 500 exp.
                    Assert.Equal("MainMenuViewModel.PlayerName: Ann", run.Do("MainMenuViewModel.PlayerName"));
                    Assert.Equal("MainMenuViewModel.CurrentLevelState: TwoStar", run.Do("MainMenuViewModel.CurrentLevelState"));
                    Assert.Equal("MainMenuViewModel.PlayerIcon: ICON_dengji_02", run.Do("MainMenuViewModel.PlayerIcon"));
                    Assert.Equal("MainMenuViewModel.ExpProgress: 0.3", run.Do("MainMenuViewModel.ExpProgress"));
                    // Every listed name must resolve to a registered binding source. A null would
                    // mean that screen was never bound at start.
                    foreach (string screen in new[] { "MainMenuViewModel", "SignInViewModel", "AvatarViewModel", "GachaBoxViewModel",
                        "AchivementViewModel", "DailyMissionViewModel", "GameAssetsViewModel", "ToastViewModel", "RedPointManager", "TermlyAvatarViewModel" })
                        Assert.NotNull(BindingManager.Instance.GetSource(screen));
                    // Quitting inside the capture means shutdown output is checked as well.
                    run.Do("quit");
                }
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // These are plain substring checks, so any captured line that contains either word
            // fails the test.
            Assert.DoesNotContain("Error", output.ToString());
            Assert.DoesNotContain("Exception", output.ToString());
        }

        /// <summary>
        /// The view model is looked up by its binding name on each access, so it is always the one
        /// of the run that is current.
        /// </summary>
        static MainMenuViewModel Menu { get { return (MainMenuViewModel)BindingManager.Instance.GetSource("MainMenuViewModel"); } }

        /// <summary>
        /// This is the player record as stored, not what the menu shows, so it proves what was
        /// saved.
        /// </summary>
        static Player SavedPlayer { get { return DatabaseService.Instance.FindPlayer(); } }

        /// <summary>The KPI events the server is sent (no mission of the data counts the name changes).</summary>
        internal sealed class Kpis : IObjective
        {
            public readonly List<KPIType> Posted = new List<KPIType>();
            public object Tag { get { return null; } }
            public bool Completed { get { return false; } }
            public void ReceiveEvent(KPIType type, int value) { Posted.Add(type); }
            public void OnComplete() { }

            /// <summary>
            /// Listen registers with the running LocalServerService instance. It must be called
            /// once a run has started, and it does not see events posted before the call.
            /// </summary>
            public static Kpis Listen()
            {
                var kpis = new Kpis();
                LocalServerService.Instance.objectiveManager.AddObjective(kpis);
                return kpis;
            }
        }

        [Fact]
        public void ANameIsSavedAfterTheAdAndARandomOneComesFromTheNameTable()
        {
            // A new player's random name needs no ad.
            AdvertisementManager.Instance.Result = AdsResult.Skipped;
            using (var run = new HostRun())
            {
                // On the first start the player is given a name from nameDataList, even though the
                // ad was skipped.
                Assert.Contains(SavedPlayer.Username, GameDataSet.Instance.nameDataList);
                Assert.Equal("MainMenuViewModel.PlayerName: " + SavedPlayer.Username, run.Do("MainMenuViewModel.PlayerName"));
                // The ad finishes from here on, so the edit and the random name below are both
                // saved.
                AdvertisementManager.Instance.Result = AdsResult.Finished;
                Kpis kpis = Kpis.Listen();
                // The edit posts ChangeNameByEdit and the random button posts ChangeNameBySystem.
                // The check below expects exactly these two, in this order.
                run.Do("MainMenuViewModel.PlayerName = Zed");
                Assert.Equal("Zed", SavedPlayer.Username);
                run.Do("MainMenuViewModel.RandomNameButton");
                string name = SavedPlayer.Username;
                Assert.Contains(name, GameDataSet.Instance.nameDataList);
                Assert.Equal(new[] { KPIType.ChangeNameByEdit, KPIType.ChangeNameBySystem }, kpis.Posted);

                // None of these three changes is saved: an empty name, "Abcdef" with the ad
                // finishing, and "Amy" with the ad skipped. The username stays the random one, and
                // no KPI is added, so the count stays 2.
                run.Do("MainMenuViewModel.PlayerName =");
                run.Do("MainMenuViewModel.PlayerName = Abcdef");
                AdvertisementManager.Instance.Result = AdsResult.Skipped;
                run.Do("MainMenuViewModel.PlayerName = Amy");
                Assert.Equal(name, SavedPlayer.Username);
                Assert.Equal("MainMenuViewModel.PlayerName: " + name, run.Do("MainMenuViewModel.PlayerName"));
                Assert.Equal(2, kpis.Posted.Count);
            }
        }

        [Fact]
        public void TheFlagsShowTheHeadsDrawnForAnInvalidSetAndTheSelectedFlagIsSaved()
        {
            string folder;
            using (var run = new HostRun())
            {
                folder = run.Folder;
                // A new save has no heads: four are drawn, into their own list.
                Assert.Equal(4, Menu.VirtualHeadList.Count(flag => flag.IsHeadIcon));
                Assert.DoesNotContain(Menu.FlagItemList, flag => flag.IsHeadIcon);
                // A new save starts on the first flag.
                Assert.Equal("ICON_qizi_1", Menu.CurrentFlagIcon);
                // Index 2 is the third flag. Selecting it saves ICON_qizi_3 and makes it the only
                // selected flag among the first three.
                run.Do("MainMenuViewModel.FlagItemList[2].SelectCommand");
                Assert.Equal("ICON_qizi_3", SavedPlayer.FlagName);
                Assert.Equal(new[] { false, false, true }, Menu.FlagItemList.Take(3).Select(flag => flag.Selected));
            }

            // Head 250 lies outside 0 to 199, so the saved set is not valid. After the restart the
            // saved list again holds four indexes, each within that range, and the head list shows
            // them in the same order as VirtualHead_ names.
            EditSave(folder, save => save["player"]["VirtualHeadIcons"]["headIconsIndex"] = new JArray(250, 1, 2, 3));
            using (var run = new HostRun(folder))
            {
                List<int> heads = SavedPlayer.VirtualHeadIcons.headIconsIndex;
                Assert.Equal(4, heads.Count);
                Assert.All(heads, head => Assert.InRange(head, 0, 199));
                Assert.Equal(heads.Select(head => "VirtualHead_" + head), Menu.VirtualHeadList.Select(flag => flag.IconName));
                // The flag chosen in the first run is still the current flag after the restart.
                Assert.Equal("ICON_qizi_3", Menu.CurrentFlagIcon);
            }
        }

        [Fact]
        public void TheRewardAdPaysOnceInFiveMinutesAndCountsDownToTheNext()
        {
            using (var run = new HostRun())
            {
                long gold = PlayerCharacter.Instance.Gold;
                // The first view pays 20 gold and starts a five-minute countdown shown as "05:00".
                run.Do("MainMenuViewModel.ViewAd");
                Assert.Equal(gold + 20, PlayerCharacter.Instance.Gold);
                Assert.Equal(MainMenuViewModel.AdState.CountDown, Menu.CurrentAdState);
                Assert.Equal("05:00", Menu.AdRemainTime);
                // A view during the countdown pays nothing. Two seconds later the display reads
                // 04:5x.
                run.Do("MainMenuViewModel.ViewAd");
                run.Do("seconds 2");
                Assert.Equal(gold + 20, PlayerCharacter.Instance.Gold);
                Assert.StartsWith("04:5", Menu.AdRemainTime);

                // Five minutes on (the server's clock is the machine's): the last reward moves back.
                SavedPlayer.LastRewardTime -= TimeSpan.FromMinutes(5);
                // The changed time reaches the menu only after the player data is fetched again
                // and a frame runs. The state is then Valid and the next view pays another 20.
                LocalServerService.Instance.GetPlayerData();
                run.Do("frames 1");
                Assert.Equal(MainMenuViewModel.AdState.Valid, Menu.CurrentAdState);
                run.Do("MainMenuViewModel.ViewAd");
                Assert.Equal(gold + 40, PlayerCharacter.Instance.Gold);
            }
        }

        [Fact]
        public void TheSortedSceneListSelectsTheSavedOrFirstOpenSceneAndOnlyAnOpenSceneEntersAGame()
        {
            string folder;
            using (var run = new HostRun())
            {
                folder = run.Folder;
                // On a new save Scene1 is the selected scene, and entering it works.
                Assert.True(Menu.GameSceneList.First(scene => scene.NestData.ItemID == "Scene1").IsSelect);
                Assert.Equal("MainMenuViewModel.EnterGame: done", run.Do("MainMenuViewModel.EnterGame"));
                // EnterGame opens the power-up box (see the later test), which is closed here
                // before another scene is picked.
                run.Do("MainMenuViewModel.ExitChoosePowerUp");
                // Scene two in the list is not open on a new save. With it selected, all three
                // enter commands refuse.
                run.Do("MainMenuViewModel.GameSceneList[1].SelectCommand");
                foreach (string enter in new[] { "EnterGame", "EnterSoloGame", "EnterBattleGame" })
                    Assert.EndsWith("cannot execute", run.Do("MainMenuViewModel." + enter));
            }

            // Scene2 unlocked and last played, and sorted first (the data lists the scenes in Sort order).
            EditSave(folder, save =>
            {
                save["player"]["CurrentSceneId"] = "Scene2";
                save["inventory"]["UnlockItems"]["Scene2"] = new JObject { ["ItemID"] = "Scene2", ["IsUnlock"] = true };
            });
            // Scene2's Sort is set to 0 in the shared game data so that it lists first.
            // GameDataSet.Instance outlives this test, so the finally block puts the old value
            // back.
            GameSceneData scene2 = GameDataSet.Instance.gameSceneDataDictionary["Scene2"];
            int sort = scene2.Sort;
            scene2.Sort = 0;
            try
            {
                using (var run = new HostRun(folder))
                {
                    GameSceneItemModel selected = Menu.GameSceneList.Single(scene => scene.IsSelect);
                    Assert.Equal("Scene2", selected.NestData.ItemID);
                    // Index 0 confirms the edited Sort moved Scene2 to the top, and that Scene2
                    // was selected from the save's CurrentSceneId.
                    Assert.Equal(0, selected.Index);
                    Assert.Equal("MainMenuViewModel.EnterBattleGame: done", run.Do("MainMenuViewModel.EnterBattleGame"));
                }
            }
            finally
            {
                scene2.Sort = sort;
            }
        }

        [Fact]
        public void EnteringAGameOffersAPowerUpForAnAdThenFindsOpponentsAndStartsTheSelectedMap()
        {
            using (var run = new HostRun())
            {
                // With ads unavailable, EnterBattleGame skips the power-up offer and goes straight
                // to finding opponents.
                AdvertisementManager.Instance.Available = false;
                // A new save opens the sign-in box at start; it is closed first so the box list
                // holds only what the test opens.
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterBattleGame");
                Assert.Equal(new[] { "VirtualFindMessageBox" }, Boxes());
            }
            // This is reset by hand because Dispose runs only after the whole test.
            AdvertisementManager.Instance.Available = true;

            using (var run = new HostRun())
            {
                PlayerPowerUpController.Instance.ClearAllPowerUp(); // kept by the process until a round takes them
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterGame");
                Assert.Equal(new[] { "SelectPowerUpMessageBox" }, Boxes());
                // A skipped ad keeps the normal power-up. Here a failed ad still switches the
                // choice to SpeedUp.
                AdvertisementManager.Instance.Result = AdsResult.Skipped;
                run.Do("MainMenuViewModel.ScaleUpPowerUp");
                Assert.Equal(PowerUpType.Nomal, Menu.SelectedPowerUp);
                AdvertisementManager.Instance.Result = AdsResult.Finished;
                run.Do("MainMenuViewModel.ScaleUpPowerUp");
                AdvertisementManager.Instance.Result = AdsResult.Failed;
                run.Do("MainMenuViewModel.SpeedUpPowerUp");
                Assert.Equal(PowerUpType.SpeedUp, Menu.SelectedPowerUp);
                AdvertisementManager.Instance.Result = AdsResult.Finished;

                // StartGame shows the opponent search. The scene id is saved only once the match
                // starts: after three seconds the box is gone, Map1 is loaded after City, and the
                // scene and avatar are stored.
                run.Do("MainMenuViewModel.StartGame");
                Assert.Equal(new[] { "VirtualFindMessageBox" }, Boxes());
                Assert.Null(SavedPlayer.CurrentSceneId);
                run.Do("seconds 3");
                Assert.Empty(Boxes());
                Assert.Equal("Map1", GlobalInfoManager.Instance.CurrentSceneAssets);
                Assert.Equal("Scene1", SavedPlayer.CurrentSceneId);
                Assert.Equal("Avatar1", SavedPlayer.LastGameUsedAvatarName);
                Assert.Equal(new[] { "City", "Map1" }, UnityEngine.Engine.LoadedScenes);
            }
        }

        [Fact]
        public void TheSignInBoxClaimsTodayOnceAndTheDoubleClaimPaysTwiceAfterTheAd()
        {
            string folder;
            using (var run = new HostRun())
            {
                folder = run.Folder;
                // A new save opens the sign-in box at start.
                Assert.Equal(new[] { "SignInMenu" }, Boxes());
                // The second claim on the same day pays nothing, so the gold is 100 from one
                // claim, and only the first day is marked claimed.
                run.Do("SignInViewModel.SignCommand");
                run.Do("SignInViewModel.SignCommand");
                Assert.Equal(100, PlayerCharacter.Instance.Gold);
                Assert.Equal(new[] { true, false }, SignInViewModel.Instance.SignInItemList.Take(2).Select(day => day.IsClaimed));
                Assert.True(Menu.HaveSigned);
                run.Do("SignInViewModel.ExitCommand");
                Assert.Empty(Boxes());
                run.Do("MainMenuViewModel.OpenSignInMessageBox");
                Assert.Equal(new[] { "SignInMenu" }, Boxes());
            }

            // Moving the last sign-in back a day makes day two claimable after the restart.
            EditSave(folder, save => save["player"]["LastSignInTime"] = DateTime.Now.AddDays(-1));
            using (var run = new HostRun(folder))
            {
                Assert.Equal(new[] { "SignInMenu" }, Boxes());
                // The double claim adds 200, taking the gold from 100 to 300. It counts as the
                // second day, and afterwards no award is left to get.
                run.Do("SignInViewModel.DoubleSignCommand");
                Assert.Equal(300, PlayerCharacter.Instance.Gold);
                Assert.Equal(2, PlayerCharacter.Instance.SignInDays);
                Assert.True(SignInViewModel.Instance.SignInItemList.ElementAt(1).IsClaimed);
                Assert.Equal("SignInViewModel.CanGetAward: False", run.Do("SignInViewModel.CanGetAward"));
            }

            // Every day claimed: no day is loaded, so none can be doubled.
            EditSave(folder, save =>
            {
                // With all seven days claimed, the sign-in box has no day to load and no doubled
                // reward to offer.
                save["player"]["SignInDays"] = 7;
                save["player"]["LastSignInTime"] = DateTime.Now.AddDays(-1);
            });
            using (var run = new HostRun(folder))
            {
                Assert.Equal("SignInViewModel.ClaimedAllReward: True", run.Do("SignInViewModel.ClaimedAllReward"));
                Assert.Equal("SignInViewModel.DoubleRewardAdAvaible: False", run.Do("SignInViewModel.DoubleRewardAdAvaible"));
            }
        }

        [Fact]
        public void TheSettingsPanelOpensAndClosesAndEscapeAsksBeforeQuitting()
        {
            using (var run = new HostRun())
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.OnClickSetting");
                // The "box" command reports the current screen and its open panels. OnClickElse
                // closes the settings panel again.
                Assert.Equal("screen: MainMenu; panels: SettingMessageBox", run.Do("box"));
                run.Do("MainMenuViewModel.OnClickElse");
                Assert.Equal("screen: MainMenu; panels:", run.Do("box"));

                // Escape asks first. Answering no closes the box and the game keeps running; a
                // second Escape with yes ends the host.
                run.Do("key Escape");
                run.Do("box no");
                Assert.Empty(Boxes());
                Assert.False(run.Host.Ended);
                run.Do("key Escape");
                Assert.Equal(new[] { "ExitMessagebox" }, Boxes());
                run.Do("box yes");
                Assert.True(run.Host.Ended);
            }
        }

        [Fact]
        public void TheTimeLimitedAvatarBoxGivesAnAvatarAfterTheAdThreeADayAfterEachCooldown()
        {
            using (var run = new HostRun())
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterAvatarPanel");
                var avatars = (AvatarViewModel)BindingManager.Instance.GetSource("AvatarViewModel");
                // SelectedIndex takes the avatar's position in the avatar list, which is looked up
                // through avatarContainer.
                run.Do("AvatarViewModel.SelectedIndex = " + avatars.avatarContainer["Avatar9"].IndexOfAvatarList);
                run.Do("AvatarViewModel.UnlockWayCommand");
                Assert.Equal(new[] { "TermlyAvatarMenu" }, Boxes());
                // The claim gives Avatar9 or Avatar10 and counts one free claim. A second claim
                // during the cooldown is refused.
                run.Do("TermlyAvatarViewModel.ClaimCommand");
                run.Do("frames 1");
                Assert.Empty(Boxes());
                Assert.Contains(PlayerCharacter.Instance.CurrentAvatar, new[] { "Avatar9", "Avatar10" });
                Assert.Equal(1, SavedPlayer.FreeTermlyTimes);
                Assert.EndsWith("cannot execute", run.Do("TermlyAvatarViewModel.ClaimCommand"));

                // The cooldown (an hour) passed, with one claim left today.
                SavedPlayer.FreeTermlyTimes = 2;
                // Setting the next free time to now ends the cooldown. Fetching the player data
                // and running one frame pushes the change to the box.
                SavedPlayer.NextFreeTermlyTime = DateTime.Now;
                LocalServerService.Instance.GetPlayerData();
                run.Do("frames 1");
                Assert.Equal("TermlyAvatarViewModel.ClaimCommand: done", run.Do("TermlyAvatarViewModel.ClaimCommand"));
                // The third claim of the day is allowed, but after the next cooldown ends a fourth
                // is refused.
                Assert.Equal(3, SavedPlayer.FreeTermlyTimes);
                SavedPlayer.NextFreeTermlyTime = DateTime.Now;
                LocalServerService.Instance.GetPlayerData();
                run.Do("frames 1");
                Assert.EndsWith("cannot execute", run.Do("TermlyAvatarViewModel.ClaimCommand"));
            }
        }

        [Fact]
        public void ACollectWayOpensItsPanelOrStartsItsMode()
        {
            using (var run = new HostRun())
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.OpenAchivmentCommand");
                // Achievement 204 (Way1) goes to the avatar panel; 201 (Way2) starts a classic game.
                run.Do("AchivementViewModel.AchivementList[3].SelectCommand");
                // The achievement's way switches the screen to the skin menu; exiting it returns
                // before the next achievement is selected.
                Assert.Equal("SkinMenu", ScreenManagerEx.Instance.CurrentState);
                run.Do("AvatarViewModel.ExitAvatarPanel");
                run.Do("AchivementViewModel.AchivementList[0].SelectCommand");
                Assert.Equal(new[] { "SelectPowerUpMessageBox" }, Boxes());
            }
        }

        [Fact]
        public void ASelectItemWayOpensTheSkinMenuOnItsItem()
        {
            string folder;
            using (var run = new HostRun())
                folder = run.Folder;
            // The third daily mission is 303, whose way (Way3) selects the ad avatar Avatar3.
            EditSave(folder, save =>
            {
                // Mission 304 is replaced by 303 so that the third row of the list is 303.
                var missions = (JObject)save["state"]["DailyMissionItems"];
                missions.Remove("304");
                missions["303"] = new JObject { ["MissionID"] = 303 };
            });
            using (var run = new HostRun(folder))
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.OpenDailyMissionCommand");
                run.Do("DailyMissionViewModel.DailyMissionList[2].SelectCommand");
                Assert.Equal("SkinMenu", ScreenManagerEx.Instance.CurrentState);
                Assert.Equal("Avatar3", AvatarViewModel.Instance.CurrentAvatarItem.ItemID);
                run.Do("AvatarViewModel.ExitAvatarPanel");
                // Leaving the skin menu returns to the panel it was opened from.
                Assert.Equal("DailyMissionPanel", ScreenManagerEx.Instance.CurrentState);
            }
        }
    }
}
