/*
 * Plays classic rounds on City and Map1 through a HostRun and checks them from the ready countdown
 * to the settlement box. Rounds are started either by loading the scenes directly or by going
 * through the menus. Load seeds Random before the scenes load, and Round also runs the 3 s
 * countdown. MoveTo and Nearest then place holes on chosen items and step frames, so the game's
 * own code decides what is swallowed, scored or shown. Results are read from ScoreViewModel,
 * PlayerCharacter, the level items and the view-model text that run.Do returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.ColorRoad;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoundTests : IDisposable
    {
        /// <summary>The ads as they were before a test set them.</summary>
        public void Dispose()
        {
            // Both are reset, so no test starts from another's ad state, even one that failed
            // before restoring it.
            AdvertisementManager.Instance.Available = true;
            AdvertisementManager.Instance.Result = AdsResult.Finished;
        }

        static PlayerController Player { get { return ScoreViewModel.Instance.player; } }

        /// <summary>
        /// A fresh copy on each read, holding only the robots from holesContainer.
        /// </summary>
        static List<BaseRobot> Robots { get { return LevelItemManager.Instance.holesContainer.OfType<BaseRobot>().ToList(); } }

        /// <summary>A classic round on Map1, loaded as the menu's StartGame loads it, with a seeded Random.</summary>
        static HostRun Load(int seed = 1)
        {
            var run = new HostRun();
            // Seeded after the HostRun is built and before the scenes load, so every Random draw
            // made while loading comes from the given seed.
            UnityEngine.Random.InitState(seed);
            LevelLoaderManager.LoadScene(new[] { "City", "Map1" });
            return run;
        }

        /// <summary>The round loaded and run past its 3 s ready countdown.</summary>
        static HostRun Round(int seed = 1)
        {
            HostRun run = Load(seed);
            // 0.1 s past the 3 s countdown, so the round is running when the test takes over.
            run.Do("seconds 3.1");
            return run;
        }

        /// <summary>The hole moved onto the spot, as the joystick would take it there, for the frames given.</summary>
        static void MoveTo(HostRun run, PlayerController hole, Vector3 spot, int frames)
        {
            hole.transform.position = spot;
            run.Do("frames " + frames);
        }

        /// <summary>
        /// Only active items count. Ordering by squared distance gives the same order as by
        /// distance, and First throws if nothing matches.
        /// </summary>
        static ItemInfo Nearest(Vector3 from, Func<ItemInfo, bool> which)
        {
            return LevelItemManager.Instance.elementContainer.Where(i => i.gameObject.activeSelf && which(i))
                .OrderBy(i => (i.transform.position - from).sqrMagnitude).First();
        }

        [Fact]
        public void AClassicRoundRunsFromTheReadyCountdownToTheSettlementBoxAndGameAgainStartsItAgain()
        {
            // Console output is captured for the whole round so that any error or exception the
            // game prints fails the test.
            var log = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                using (var run = new HostRun())
                {
                    LevelLoaderManager.LoadScene(new[] { "City", "Map1" });
                    GlobalInfoManager.Instance.CurrentSceneAssets = "Map1"; // as the menu's StartGame records it
                    run.Do("frames 1");
                    Assert.Equal(new[] { "City", "Map1" }, Engine.LoadedScenes);
                    // Right after loading, the countdown reads 3 and the ready menu is up. 2 s
                    // later the round is not yet ready; 2 s after that it is.
                    Assert.Equal("GameMenuViewModel.ReadyTime: 3", run.Do("GameMenuViewModel.ReadyTime"));
                    Assert.Equal("GameMenuViewModel.MenuSwitcher: ReadyMenu", run.Do("GameMenuViewModel.MenuSwitcher"));
                    run.Do("seconds 2");
                    Assert.Equal("GameMenuViewModel.IsReady: False", run.Do("GameMenuViewModel.IsReady"));

                    run.Do("seconds 2");
                    Assert.Equal("GameMenuViewModel.IsReady: True", run.Do("GameMenuViewModel.IsReady"));
                    // About 4 s in, 3 of them countdown, the 90 s round has run 1 s, so 01:29 is
                    // left.
                    Assert.Equal("GameMenuViewModel.RoundTime: 01:29", run.Do("GameMenuViewModel.RoundTime"));
                    Assert.Equal("no boxes", run.Do("box"));

                    // 90 s more takes the timer to 00:00 and opens the settlement box, with the
                    // player ranked among the eight holes.
                    run.Do("seconds 90");
                    Assert.StartsWith("GameSettlementMenu:", run.Do("box"));
                    Assert.Equal("GameMenuViewModel.RoundTime: 00:00", run.Do("GameMenuViewModel.RoundTime"));
                    Assert.Matches("RankNumber=[1-8],", run.Do("ScoreViewModel.PlayerModel"));

                    // Playing again goes through the power-up box and the find box, then reloads
                    // the same scenes into the ready menu.
                    run.Do("InGameStartGameViewModel.GameAgain");
                    Assert.StartsWith("InGameSelectPowerUpMessageBox:", run.Do("box"));
                    run.Do("InGameStartGameViewModel.StartGame");
                    Assert.StartsWith("InGameVirtualFindMessageBox:", run.Do("box"));
                    run.Do("seconds 2");
                    Assert.Equal(new[] { "City", "Map1" }, Engine.LoadedScenes);
                    Assert.Equal("GameMenuViewModel.MenuSwitcher: ReadyMenu", run.Do("GameMenuViewModel.MenuSwitcher"));
                }
            }
            finally
            {
                // Restored in finally, so a failing assert does not leave Console redirected for
                // later tests.
                Console.SetOut(stdout);
            }
            // Checked after both the using block and the finally, so output written while
            // disposing the run is included.
            Assert.DoesNotContain("Error:", log.ToString());
            Assert.DoesNotContain("Exception:", log.ToString());
        }

        [Fact]
        public void TheJoystickMovesThePlayersHoleWhichSwallowsItemsOfItsLevelAndGrowsButOnlyHintsAtOthers()
        {
            using (HostRun run = Round())
            {
                PlayerController player = Player;
                Vector3 start = player.transform.position;
                run.Do("axis Vertical 1");
                run.Do("seconds 1");
                run.Do("axis Vertical 0");
                // Only the horizontal movement along forward is measured: 1 s at full stick must
                // move the hole about 5 units.
                Vector3 moved = player.transform.position - start, forward = player.transform.forward;
                Assert.InRange(moved.x * forward.x + moved.z * forward.z, 4.5f, 5.1f);

                // Pulled in from the edge of the sensor, then exp, score and the +score text.
                int score = ScoreViewModel.Instance.PlayerScore;
                ItemInfo person = Nearest(player.transform.position, i => i.eatLevel == 1 && i.unlocked);
                // 2 units to the side is inside the sensor but not on the person. After 5 frames
                // it is pulled within 0.1 to 1.9 units and is still active; 15 frames more and it
                // is swallowed for 20 points.
                MoveTo(run, player, person.transform.position + new Vector3(2, 0, 0), 5);
                Assert.True(person.gameObject.activeSelf);
                Assert.InRange((person.transform.position - player.transform.position).magnitude, 0.1f, 1.9f);
                run.Do("frames 15");
                Assert.False(person.gameObject.activeSelf);
                Assert.Equal(score + 20, ScoreViewModel.Instance.PlayerScore);
                Assert.Equal("FollowBlackHoleMenuViewModel.ScoreText: + 20", run.Do("FollowBlackHoleMenuViewModel.ScoreText"));

                // 100 exp makes level 2: a bigger, faster hole.
                while (player.GetItemLevel() == 1)
                    MoveTo(run, player, Nearest(player.transform.position, i => i.eatLevel == 1 && i.unlocked).transform.position, 20);
                // The loop above puts the hole on the nearest level-1 item for 20 frames at a time
                // until level 2 is reached. Level 2 then gives a hole size of 2.5 and a speed of
                // 5.5.
                Assert.Equal(2.5f, player.HoleSize);
                Assert.Equal(5.5f, player.moveSpeed);

                // One level up: a wobble, then back; swallowed never.
                score = ScoreViewModel.Instance.PlayerScore;
                // eatLevel 3 is one above the player's level 2. 10 frames on it tilt it, and 45
                // frames away set it upright again, with the item still active and the score
                // unchanged.
                ItemInfo building = Nearest(player.transform.position, i => i.eatLevel == 3 && i.unlocked);
                Vector3 spot = player.transform.position;
                MoveTo(run, player, building.transform.position, 10);
                Assert.NotEqual(Quaternion.identity, building.transform.rotation);
                MoveTo(run, player, spot, 45);
                Assert.Equal(Quaternion.identity, building.transform.rotation);
                Assert.True(building.gameObject.activeSelf);
                Assert.Equal(score, ScoreViewModel.Instance.PlayerScore);

                // A locked item: the unlock hint.
                MoveTo(run, player, Nearest(player.transform.position, i => !i.unlocked).transform.position, 2);
                // Two frames on the nearest locked item are enough for the toast to show the
                // unlock hint.
                Assert.Equal("ToastViewModel.Description: 解锁后才能吞食", run.Do("ToastViewModel.Description"));
            }
        }

        [Fact]
        public void RobotsRoamAndEatInsideTheArenaAndRunFromALargerHole()
        {
            using (HostRun run = Round())
            {
                Dictionary<BaseRobot, Vector3> starts = Robots.ToDictionary(r => r, r => r.transform.position);
                run.Do("seconds 10");
                // Seven robots in the classic round. Each must have moved, stayed within
                // BaseRobot.Edge on x and z, and scored within the 10 s.
                Assert.Equal(7, starts.Count);
                foreach (BaseRobot robot in Robots)
                {
                    Vector3 at = robot.transform.position;
                    Assert.NotEqual(starts[robot], at);
                    Assert.True(Mathf.Abs(at.x) <= BaseRobot.Edge && Mathf.Abs(at.z) <= BaseRobot.Edge);
                    Assert.True(ScoreViewModel.Instance.playersDictionary[robot.playerName].Score > 0, robot.playerName);
                }

                // The player one level up, as 100 exp of items would make it; a robot on the item it
                // chases and the player 6 away from it on the outer side, within the robot's watch.
                PlayerController player = Player;
                // ExpUp(100) is the 100 exp that makes level 2.
                player.ExpUp(100);
                // A level-1 robot is one level below the player.
                BaseRobot runner = Robots.First(r => r.GetItemLevel() == 1);
                ItemInfo chased = LevelItemManager.Instance.elementContainer.First(i => i.lockedOwner == runner && i.holeLocked && i.gameObject.activeSelf);
                runner.transform.position = chased.transform.position;
                // Scaling the position by 1 + 6 / its length moves it 6 units further out along
                // the line from the origin. For example, an item at (30, 0, 40), 50 away, puts the
                // player at (33.6, 0, 44.8).
                player.transform.position = chased.transform.position * (1 + 6 / chased.transform.position.magnitude);
                run.Do("frames 20");
                // 20 frames later the robot is more than 7.5 units off, having moved away from the
                // player rather than staying on its item.
                Assert.True((runner.transform.position - player.transform.position).magnitude > 7.5f);
            }
        }

        [Fact]
        public void ARobotWhoseFarItemIsEatenByAnotherHeadsForANewOne()
        {
            using (HostRun run = Round())
            {
                // At level 9 no item is in a robot's close range: its close item eaten by another
                // hole, it heads for the furthest item.
                BaseRobot robot = Robots[0];
                // Eight ExpUp calls raise the robot by eight levels, up to level 9.
                for (int i = 0; i < 8; i++)
                    robot.ExpUp(100000);
                LevelItemManager.Instance.elementContainer.First(i => i.lockedOwner == robot && i.holeLocked).Kill();
                run.Do("frames 1");
                // The furthest live item the robot still owns is then killed and the robot put on
                // it. After 15 frames it is over 2 units away, heading elsewhere.
                ItemInfo far = LevelItemManager.Instance.elementContainer.Where(i => i.lockedOwner == robot && !i.isDead)
                    .OrderBy(i => (i.transform.position - robot.transform.position).sqrMagnitude).Last();
                far.Kill();
                robot.transform.position = far.transform.position;
                run.Do("frames 15");
                Assert.True((robot.transform.position - far.transform.position).magnitude > 2);
            }
        }

        [Fact]
        public void ABiggerHoleSwallowsASmallerOneWithTheKillFeedAndComboAndTheVictimRevives()
        {
            PlayerPowerUpController.Instance.AddPowerUp(PowerUpType.ScaleUp); // level 3, as the menu hands it over
            using (HostRun run = Round())
            {
                PlayerController player = Player;
                List<BaseRobot> robots = Robots;
                // Two frames on the player's spot have the robot swallowed, giving the player 50
                // points and the first eat.
                MoveTo(run, robots[0], player.transform.position, 2);
                Assert.True(robots[0].IsDead);
                Assert.Equal(50, ScoreViewModel.Instance.PlayerScore);
                Assert.Equal("FollowBlackHoleMenuViewModel.BlackHoleScoreText: 吞食对手! +50分", run.Do("FollowBlackHoleMenuViewModel.BlackHoleScoreText"));
                Assert.Equal("GameMenuViewModel.EatCount: 1", run.Do("GameMenuViewModel.EatCount"));
                // The whole view model comes back as comma-separated Name=Value pairs, so each
                // check includes the trailing comma to stop at the field's end.
                string feed = run.Do("BattleRoyaleViewModel");
                Assert.Contains("EnableBattleKill=True,", feed);
                Assert.Contains("KillerHeadIcon=" + player.headIcon + ", KilledHeadIcon=" + robots[0].headIcon + ",", feed);

                // A second kill right after the first changes the text to the double-kill form.
                MoveTo(run, robots[1], player.transform.position, 2);
                Assert.Equal("FollowBlackHoleMenuViewModel.BlackHoleScoreText: 双杀对手! +50分", run.Do("FollowBlackHoleMenuViewModel.BlackHoleScoreText"));
                MoveTo(run, player, player.transform.position + new Vector3(10, 0, 0), 1); // off the spot where they revive
                // Six seconds later the first robot is back.
                run.Do("seconds 6");
                Assert.False(robots[0].IsDead);

                run.Do("seconds 21");
                // 30 s in, three tornadoes of levels 2 to 9; the biggest swallows the player, who
                // comes back after its dead time.
                List<Tornado> tornadoes = LevelItemManager.Instance.holesContainer.OfType<Tornado>().ToList();
                Assert.Equal(3, tornadoes.Count);
                Assert.All(tornadoes, t => Assert.InRange(t.GetItemLevel(), 2, 9));
                Tornado biggest = tornadoes.OrderBy(t => t.GetItemLevel()).Last();
                MoveTo(run, player, biggest.transform.position, 2);
                Assert.True(player.IsDead);
                feed = run.Do("BattleRoyaleViewModel");
                Assert.Contains("KilledHeadIcon=" + player.headIcon + ",", feed);
                Assert.Contains("KillerIsTornado=True,", feed);
                // Still dead at 4.8 s and alive at 5.1 s, so the dead time lies between the two.
                run.Do("seconds 4.8");
                Assert.True(player.IsDead);
                run.Do("seconds 0.3");
                Assert.False(player.IsDead);
            }
        }

        [Fact]
        public void CarsDriveAlongTheirRoadAndComeBackAfterTheEnd()
        {
            using (HostRun run = Round())
            {
                run.Do("seconds 4"); // the first cars come 5 s after the start, at the roads' first point
                RevivableItemInfo car = LevelItemManager.Instance.elementContainer.OfType<RevivableItemInfo>().First();
                Vector3 start = car.transform.position;
                Assert.Equal(car.roadRositions[0].position.z, start.z);
                run.Do("seconds 1");
                // After 1 s the car has moved about 5 units along x and not at all along z.
                Assert.InRange(car.transform.position.x - start.x, 4.9f, 5.1f);
                Assert.Equal(start.z, car.transform.position.z);

                // Near the road's end, as driving on would take it: there it goes back to the pool.
                Transform end = car.roadRositions[car.roadRositions.Length - 1];
                // Pointing the car at its last road point from 1 unit short of it makes it reach
                // the end within 10 frames.
                car.theNextRoadPointIndex = car.roadRositions.Length - 1;
                car.transform.position = end.position - new Vector3(1, 0, 0);
                run.Do("frames 10");
                Assert.False(car.gameObject.activeSelf);
                // Seven seconds later the same car is active again, between the first two road
                // points and on the same z as before.
                run.Do("seconds 7");
                Assert.True(car.gameObject.activeSelf);
                Assert.InRange(car.transform.position.x, car.roadRositions[0].position.x, car.roadRositions[1].position.x);
                Assert.Equal(start.z, car.transform.position.z);
            }
        }

        [Fact]
        public void TheRankingFollowsTheScoresAndTheSettlementPaysTheRankOnceAndAgainAfterTheAd()
        {
            using (HostRun run = Load())
            {
                UnityEngine.Object.FindObjectOfType<RoundTimer>().roundTime = 10; // a short round, settled as a full one
                // 8 s in, the 10 s round has not ended yet.
                run.Do("seconds 8");
                ScoreViewModel score = ScoreViewModel.Instance;
                int rank = score.PlayerRank;
                // The rank is 1 plus the count of strictly higher scores, so tied holes share the
                // better rank. With this seed, at least one robot is ahead of the player.
                Assert.Equal(1 + score.playersDictionary.Values.Count(p => p.Score > score.PlayerScore), rank);
                Assert.True(rank > 1);
                string leader = score.PlayersItemList.First(p => p.Index == 0).PlayerName;
                // The top medal sits under the hole at Index 0, the leader.
                Assert.Equal(leader, LevelItemManager.Instance.topMedal.GetComponentInParent<PlayerController>().playerName);

                // Taken before settlement, so the reward can be checked as the difference.
                long exp = PlayerCharacter.Instance.TotalExp, gold = PlayerCharacter.Instance.Gold;
                AdvertisementManager.Instance.Result = AdsResult.Skipped; // the level-fail ad too: the box opens all the same
                // The 3 s countdown and the 10 s round both end within these 14 s, so the
                // settlement box is open.
                run.Do("seconds 6");
                Assert.StartsWith("GameSettlementMenu:", run.Do("box"));
                rank = score.PlayerRank;
                GameRewardData reward = GameDataSet.Instance.gameRewardDataDictionary[rank];
                Assert.Contains("RankNumber=" + rank + ",", run.Do("ScoreViewModel.PlayerModel"));
                Assert.Contains("ExpNumber=" + reward.ExperienceReward + ", RewardNumber=" + reward.CurrencyReward + ",", run.Do("ScoreViewModel.PlayerModel"));
                Assert.Equal(exp + reward.ExperienceReward, PlayerCharacter.Instance.TotalExp);
                Assert.Equal(gold + reward.CurrencyReward, PlayerCharacter.Instance.Gold);

                // With the ad skipped, nothing is paid. With it finished, two calls pay one more
                // reward, so each total gains twice the reward.
                run.Do("ScoreViewModel.DoubleReward");
                Assert.Equal(gold + reward.CurrencyReward, PlayerCharacter.Instance.Gold);
                AdvertisementManager.Instance.Result = AdsResult.Finished;
                run.Do("ScoreViewModel.DoubleReward");
                run.Do("ScoreViewModel.DoubleReward");
                Assert.Equal(exp + 2 * reward.ExperienceReward, PlayerCharacter.Instance.TotalExp);
                Assert.Equal(gold + 2 * reward.CurrencyReward, PlayerCharacter.Instance.Gold);

                // Back in the main menu the exp bar rises by the rank's exp.
                run.Do("ScoreViewModel.ExitGame");
                Assert.Equal(new[] { "MainMenu" }, Engine.LoadedScenes);
                // For example, a NextLevelExp of 200, a CurrentLevelExp of 120 and a reward of 60
                // give now 0.6 and from 0.3. The bar starts within 0.3 to 0.35 and after 2 s sits
                // between 0.59 and 0.6.
                float next = PlayerCharacter.Instance.NextLevelExp, now = PlayerCharacter.Instance.PlayerMsg.CurrentLevelExp / next;
                float from = now - reward.ExperienceReward / next;
                Assert.InRange(MainMenuViewModel.Instance.ExpProgress, from, from + 0.05f);
                run.Do("seconds 2");
                Assert.InRange(MainMenuViewModel.Instance.ExpProgress, now - 0.01f, now);

                // Shown once: back from a round left unpaid, the bar stands still.
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterGame");
                run.Do("MainMenuViewModel.StartGame");
                run.Do("seconds 2.1");
                // Leaving the round early pays nothing, so the bar must keep its exact value.
                run.Do("GameMenuViewModel.BackMainMenu");
                Assert.Equal(now, MainMenuViewModel.Instance.ExpProgress);
            }
        }

        [Fact]
        public void PauseAndTheExitBoxStopTheRoundUntilContinuedAndBackMainMenuLeavesItRunning()
        {
            using (HostRun run = Round())
            {
                run.Do("GameMenuViewModel.PauseGame");
                Assert.StartsWith("PauseMessageBox:", run.Do("box"));
                string time = run.Do("GameMenuViewModel.RoundTime");
                run.Do("seconds 2");
                // While paused, 2 s pass without the round timer changing.
                Assert.Equal(time, run.Do("GameMenuViewModel.RoundTime"));
                run.Do("GameMenuViewModel.Continue");
                Assert.Equal("no boxes", run.Do("box"));
                run.Do("seconds 2");
                // Arguments are evaluated left to right: the old time is compared with the new
                // one, and time then holds the new value for the next check.
                Assert.NotEqual(time, time = run.Do("GameMenuViewModel.RoundTime"));

                // Escape opens the exit box, which holds the timer too; answering no resumes it.
                run.Do("key Escape");
                Assert.StartsWith("ExitMessagebox:", run.Do("box"));
                run.Do("seconds 2");
                Assert.Equal(time, run.Do("GameMenuViewModel.RoundTime"));
                run.Do("box no");
                run.Do("seconds 2");
                Assert.NotEqual(time, run.Do("GameMenuViewModel.RoundTime"));

                run.Do("GameMenuViewModel.PauseGame");
                run.Do("GameMenuViewModel.BackMainMenu");
                Assert.Equal(new[] { "MainMenu" }, Engine.LoadedScenes);
                // Leaving from pause must leave timeScale at 1, since at 0 Unity's time-driven
                // updates would stay frozen.
                Assert.Equal(1, Time.timeScale);
            }
        }

        [Fact]
        public void APowerUpChosenInTheMenuAppliesToTheRoundScaleUpAtLevel3AndSpeedUpAtTheLevel3Speed()
        {
            using (var run = new HostRun())
            {
                PlayerPowerUpController.Instance.ClearAllPowerUp(); // kept by the process until a round takes them
                foreach (string powerUp in new[] { "ScaleUp", "SpeedUp" })
                {
                    run.Do("SignInViewModel.ExitCommand");
                    run.Do("MainMenuViewModel.EnterGame");
                    run.Do("MainMenuViewModel." + powerUp + "PowerUp");
                    run.Do("MainMenuViewModel.StartGame");
                    // 5.2 s covers the 2 s before the ready menu seen after StartGame in the first
                    // test, plus the 3 s countdown.
                    run.Do("seconds 5.2");
                    PlayerController player = Player;
                    HoleItemData level3 = GameDataSet.Instance.GetHoleData(3, LevelMode.Normal);
                    // ScaleUp starts the player at level 3. SpeedUp keeps level 1 but gives the
                    // normal table's level-3 speed.
                    Assert.Equal(powerUp == "ScaleUp" ? 3 : 1, player.GetItemLevel());
                    Assert.Equal(level3.MoveSpeed, player.moveSpeed);
                    if (powerUp == "SpeedUp")
                    {
                        player.ItemDie(); // as swallowed: it comes back at the same speed
                        // 5.1 s passes the dead time, and the revived hole still has the level-3
                        // speed.
                        run.Do("seconds 5.1");
                        Assert.False(player.IsDead);
                        Assert.Equal(level3.MoveSpeed, player.moveSpeed);
                    }
                    run.Do("GameMenuViewModel.BackMainMenu");
                }
            }
        }
    }
}
