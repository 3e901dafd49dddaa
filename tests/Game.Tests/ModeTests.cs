/*
 * Drives whole battle-royale and solo rounds through a HostRun, issuing the menu commands a player
 * would and reading view-model properties back as text. Enter seeds Random and runs the menu path
 * up to a ready round. Grow, Swallow and Eat then move holes and set levels directly, stepping
 * frames so the game's own per-frame code decides who is swallowed. Results are read from
 * ScoreViewModel, BattleRoyaleViewModel, the saved Player and the KPIs recorded by
 * MainMenuTests.Kpis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.ColorRoad;
using Ninja.Data;
using UnityEngine;
using Xunit;
using static Game.Tests.HostRun;
using Kpis = Game.Tests.MainMenuTests.Kpis;

namespace Game.Tests
{
    /// <summary>The battle-royale and solo rounds, entered from the main menu as a new user does.</summary>
    public class ModeTests : IDisposable
    {
        /// <summary>
        /// xUnit calls Dispose after each test. So a test that sets the ad result to Skipped and
        /// fails before restoring it still leaves Finished for the next one.
        /// </summary>
        public void Dispose()
        {
            AdvertisementManager.Instance.Result = AdsResult.Finished;
        }

        /// <summary>Signs in, enters the mode, starts it through the power-up box and runs the ready countdown.</summary>
        static HostRun Enter(string mode)
        {
            // A fixed seed makes every later UnityEngine.Random draw repeat from run to run, which
            // the exact counts and ranks asserted below rely on.
            UnityEngine.Random.InitState(1);
            var run = new HostRun();
            run.Do("SignInViewModel.ExitCommand");
            run.Do("MainMenuViewModel." + mode);
            run.Do("MainMenuViewModel.StartGame");
            // Polls at most 300 times and stops at the first True reply. There is no assert here,
            // so a round that never becomes ready fails only in the test's own checks.
            for (int i = 0; i < 300 && run.Do("GameMenuViewModel.IsReady") != "GameMenuViewModel.IsReady: True"; i++) { }
            return run;
        }

        /// <summary>
        /// Read fresh on every use, since each round loads a new scene with its own player hole.
        /// </summary>
        static PlayerController Player { get { return ScoreViewModel.Instance.player; } }

        /// <summary>
        /// ToList copies the matching holes at call time, so a swallowed robot removed from
        /// holesContainer stays at its index in a list already fetched.
        /// </summary>
        static List<T> Holes<T>() where T : PlayerController { return LevelItemManager.Instance.holesContainer.OfType<T>().ToList(); }

        /// <summary>
        /// Reads the stored player record, so reward checks see what was saved and not only what is
        /// held in memory.
        /// </summary>
        static Player Saved { get { return DatabaseService.Instance.FindPlayer(); } }

        /// <summary>Levels a hole up as its meals would: one level a meal.</summary>
        static void Grow(PlayerController hole, int levels)
        {
            for (int i = 0; i < levels; i++)
                hole.ExpUp(100000);
        }

        /// <summary>Puts the victim on the eater's centre, as a physics step would, until it is swallowed.</summary>
        static void Swallow(HostRun run, PlayerController eater, PlayerController victim)
        {
            // The bool test on victim is Unity's check for a destroyed object: a swallowed royale
            // robot is destroyed, while a player is only marked dead. Five frames bound the wait.
            for (int i = 0; i < 5 && victim && !victim.IsDead; i++)
            {
                // Set again each frame because the victim may move off between frames.
                victim.transform.position = eater.transform.position;
                run.Do("frames 1");
            }
        }

        /// <summary>Puts the player's hole on the item, then waits out the item's pull.</summary>
        static void Eat(HostRun run, ItemInfo item)
        {
            Player.transform.position = item.transform.position;
            run.Do("seconds 1");
        }

        [Fact]
        public void RoyaleRobotsEatItemsAndHuntASmallerHoleMoreBoldlyAsTheRoundGoesOn()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                // Taken at the round's start, to show below that the attack weight has risen by
                // the time the player is caught.
                float weight = BattleRoyaleViewModel.Instance.GetCurrentAttackWeight();
                // A robot of level 2, and the player kept 11 units off the robot's ways to the items until a
                // robot hunts it: the robot reaches the player only by hunting it.
                BattleRoyaleRobot robot = Holes<BattleRoyaleRobot>()[0];
                Grow(robot, 1);
                for (int i = 0; i < 600 && !Player.IsDead; i++)
                {
                    // nbTargetPlayer is read on the type, so all royale robots share it. While it
                    // is 0, the player is put back at (7, 0, 9) from the robot, about 11.4 units
                    // away (the square root of 49 + 81).
                    if (BattleRoyaleRobot.nbTargetPlayer == 0)
                        Player.transform.position = robot.transform.position + new Vector3(7, 0, 9);
                    run.Do("frames 1");
                }

                // KillInfo wraps the killer's name in markup, so the name is matched between > and
                // <.
                Assert.Contains(">" + robot.playerName + "<", run.Do("BattleRoyaleViewModel.KillInfo"));
                // Every robot must have scored during the chase, by eating items.
                Assert.All(ScoreViewModel.Instance.PlayersItemList.Where(x => !x.IsPlayer), x => Assert.True(x.Score > 0));
                Assert.True(BattleRoyaleViewModel.Instance.GetCurrentAttackWeight() > weight);

                // The robot that caught the player was still hunting it; the next round starts with no hunter.
                run.Do("BattleRoyaleViewModel.ExitGame");
                // The next round is entered with the same commands Enter uses, but without its
                // readiness wait.
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterBattleGame");
                run.Do("MainMenuViewModel.StartGame");
                run.Do("seconds 3");
                Assert.Equal(new[] { "BattleRoyale", "Map1" }, Engine.LoadedScenes);
                // The field is static and outlives the scene, so a count left over from the first
                // round would show here.
                Assert.Equal(0, BattleRoyaleRobot.nbTargetPlayer);
            }
        }

        [Fact]
        public void ASwallowedRoyaleRobotIsOutForGood()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                List<BattleRoyaleRobot> robots = Holes<BattleRoyaleRobot>();
                // Eight holes at the start: the player and the seven robots that the first-place
                // test below swallows one by one.
                Assert.Equal("BattleRoyaleViewModel.HoleCount: 8", run.Do("BattleRoyaleViewModel.HoleCount"));
                Grow(robots[0], 1);
                Swallow(run, robots[0], robots[1]);
                // The swallowed robot leaves holesContainer at once, and HoleCount follows it from
                // 8 down to 7.
                Assert.Equal(7, LevelItemManager.Instance.holesContainer.Count);
                Assert.Equal("BattleRoyaleViewModel.HoleCount: 7", run.Do("BattleRoyaleViewModel.HoleCount"));

                run.Do("seconds 7"); // past the 6 s after which a classic robot comes back
                // Unity's == against null is true for a destroyed object, so after 7 s the robot
                // has not been brought back.
                Assert.True(robots[1] == null);
                Assert.DoesNotContain(robots[1], LevelItemManager.Instance.holesContainer);

                // The holes left when the player is swallowed are the rank its box shows.
                Swallow(run, robots[0], Player);
                Assert.Equal(new[] { "RoyaleStatisticMenu" }, Boxes());
                Assert.Equal(BattleRoyaleViewModel.Instance.Rank, BattleRoyaleViewModel.Instance.HoleCount);
            }
        }

        [Fact]
        public void TheKillFeedShowsEachKillForItsFullTime()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                List<BattleRoyaleRobot> robots = Holes<BattleRoyaleRobot>();
                Grow(robots[0], 1);
                Swallow(run, robots[0], robots[1]);
                run.Do("seconds 1");
                // Read before the swallow, since a swallowed royale robot is destroyed.
                string second = robots[2].headIcon;
                Swallow(run, robots[0], robots[2]);
                Assert.Equal("BattleRoyaleViewModel.KillerHeadIcon: " + robots[0].headIcon, run.Do("BattleRoyaleViewModel.KillerHeadIcon"));
                Assert.Equal("BattleRoyaleViewModel.KilledHeadIcon: " + second, run.Do("BattleRoyaleViewModel.KilledHeadIcon"));

                // The first kill's two seconds have run out; the second kill's have not.
                run.Do("seconds 1.5");
                // The two kills came about 1 s apart. At 2.5 s after the first, that kill is past
                // its 2 s but the second is only at 1.5 s, so the feed is on. 0.5 s later the
                // second reaches 2 s and the feed is off.
                Assert.Equal("BattleRoyaleViewModel.EnableBattleKill: True", run.Do("BattleRoyaleViewModel.EnableBattleKill"));
                run.Do("seconds 0.5");
                Assert.Equal("BattleRoyaleViewModel.EnableBattleKill: False", run.Do("BattleRoyaleViewModel.EnableBattleKill"));
            }
        }

        [Fact]
        public void ThePlayerSwallowedInARoyaleSeesItsRankAndIsPaidItsReward()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                // Listening starts after Enter, so only KPIs from the round itself are counted.
                Kpis kpis = Kpis.Listen();
                BattleRoyaleRobot robot = Holes<BattleRoyaleRobot>()[0];
                Grow(robot, 1);
                Swallow(run, robot, Player);

                Assert.Equal(new[] { "RoyaleStatisticMenu" }, Boxes());
                // All eight holes are still in: the player is last, paid rank 8's 60 exp and 30 gold.
                Assert.Equal("BattleRoyaleViewModel.Rank: 8", run.Do("BattleRoyaleViewModel.Rank"));
                Assert.Contains(">" + robot.playerName + "<", run.Do("BattleRoyaleViewModel.KillInfo"));
                // The saved totals equal the rank-8 reward, so nothing else was paid during the
                // round.
                Assert.Equal(60, Saved.TotalExp);
                Assert.Equal(30, Saved.Gold);
                // Once the player is dead, the round no longer reports ready.
                Assert.Equal("GameMenuViewModel.IsReady: False", run.Do("GameMenuViewModel.IsReady"));
                Assert.Contains(KPIType.BattleModeBeGulped, kpis.Posted);
                Assert.Contains(KPIType.BattleModeLastRank, kpis.Posted);
            }
        }

        [Fact]
        public void ThePlayerLeftAloneInARoyaleIsFirstAndIsPaidItsReward()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                Kpis kpis = Kpis.Listen();
                // Three levels up takes the player to level 4, above every robot, which start one
                // level below the level 2 that Grow(robot, 1) gives.
                Grow(Player, 3);
                foreach (BattleRoyaleRobot robot in Holes<BattleRoyaleRobot>())
                    Swallow(run, Player, robot);

                Assert.Equal(new[] { "RoyaleStatisticMenu" }, Boxes());
                Assert.Equal("BattleRoyaleViewModel.Rank: 1", run.Do("BattleRoyaleViewModel.Rank"));
                // KillInfo must be found in RankTopHint when the player finishes first.
                Assert.Contains(BattleRoyaleViewModel.Instance.KillInfo, BattleRoyaleViewModel.RankTopHint);
                Assert.Equal(200, Saved.TotalExp);
                Assert.Equal(100, Saved.Gold);
                // Seven robots swallowed in a row give seven GulpEnemy and seven combo KPIs. The
                // run passes five kills, so FiveCombo is posted too, and no classic-mode combo is
                // posted.
                Assert.Equal(7, kpis.Posted.Count(k => k == KPIType.BattleModeGulpEnemy));
                Assert.Equal(7, kpis.Posted.Count(k => k == KPIType.BattleModeCombo));
                Assert.Contains(KPIType.BattleModeFiveCombo, kpis.Posted);
                Assert.Contains(KPIType.BattleModNO1Number, kpis.Posted);
                Assert.DoesNotContain(KPIType.ClassicModeCombo, kpis.Posted);
            }
        }

        [Fact]
        public void TheRoyaleDoubleRewardPaysAgainOnlyAfterAFinishedAd()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                BattleRoyaleRobot robot = Holes<BattleRoyaleRobot>()[0];
                Grow(robot, 1);
                AdvertisementManager.Instance.Result = AdsResult.Skipped; // the level-fail ad too: the box opens all the same
                Swallow(run, robot, Player);
                Assert.Equal(new[] { "RoyaleStatisticMenu" }, Boxes());

                // While ads are skipped, the double reward pays nothing: gold stays at the 30 of
                // rank 8.
                run.Do("BattleRoyaleViewModel.DoubleReward");
                Assert.Equal(30, Saved.Gold);
                AdvertisementManager.Instance.Result = AdsResult.Finished;
                run.Do("BattleRoyaleViewModel.DoubleReward");
                // After a finished ad, two calls pay only once. Gold goes to 60 and exp to 120,
                // and the claim flag is then set.
                run.Do("BattleRoyaleViewModel.DoubleReward");
                Assert.Equal(60, Saved.Gold);
                Assert.Equal(120, Saved.TotalExp);
                Assert.Equal("BattleRoyaleViewModel.DoubleRewardClaim: True", run.Do("BattleRoyaleViewModel.DoubleRewardClaim"));
            }
        }

        [Fact]
        public void TheRoyaleStatisticBoxExitsToTheMainMenu()
        {
            using (HostRun run = Enter("EnterBattleGame"))
            {
                BattleRoyaleRobot robot = Holes<BattleRoyaleRobot>()[0];
                Grow(robot, 1);
                Swallow(run, robot, Player);

                run.Do("BattleRoyaleViewModel.ExitGame");
                Assert.Equal(new[] { "MainMenu" }, Engine.LoadedScenes);
                // The main menu's exp shows the 60 paid for rank 8.
                Assert.Equal("MainMenuViewModel.CurrentExp: 60", run.Do("MainMenuViewModel.CurrentExp"));
            }
        }

        [Fact]
        public void ASoloRoundStartsWithoutTheFindOpponentsBoxAndUsesTheSoloHoleTable()
        {
            // Started by hand rather than through Enter, to check the scenes and boxes before any
            // countdown.
            using (var run = new HostRun())
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterSoloGame");
                run.Do("MainMenuViewModel.StartGame");
                Assert.Equal(new[] { "SoloMode", "Map1" }, Engine.LoadedScenes);
                // Solo opens no box after StartGame, so the scenes load straight away.
                Assert.Empty(Boxes());

                run.Do("seconds 3.1");
                Assert.Equal("GameMenuViewModel.IsReady: True", run.Do("GameMenuViewModel.IsReady"));
                Dictionary<int, HoleItemData> table = GameDataSet.Instance.soloHoleDictionary;
                Assert.Equal(table[1].MoveSpeed, Player.moveSpeed);
                Grow(Player, 1);
                Assert.Equal(table[2].MoveSpeed, Player.moveSpeed);
                // After one level, the speed follows the solo table's level-2 entry and the hole
                // size is twice its HoleScale. For example, a HoleScale of 1.25 gives 2.5.
                Assert.Equal(2 * table[2].HoleScale, Player.HoleSize);
            }
        }

        [Fact]
        public void InSoloTheDeathMenuNamesTheKillerAndCountsDownToTheRevive()
        {
            using (HostRun run = Enter("EnterSoloGame"))
            {
                BaseRobot robot = Holes<BaseRobot>()[0];
                Grow(robot, 1);
                Swallow(run, robot, Player);
                // The robot moves on.
                robot.transform.position += new Vector3(30, 0, 0);

                Assert.Equal("GameMenuViewModel.ShowDeathMenu: True", run.Do("GameMenuViewModel.ShowDeathMenu"));
                Assert.Contains(">" + robot.playerName + "<", run.Do("GameMenuViewModel.KillerName"));
                // The revive countdown starts at 5 and drops by one each second, so it reads 3
                // after 2 s. After 3 more seconds the menu closes and the player lives again.
                Assert.Equal("GameMenuViewModel.DeathTime: 5", run.Do("GameMenuViewModel.DeathTime"));
                run.Do("seconds 2");
                Assert.Equal("GameMenuViewModel.DeathTime: 3", run.Do("GameMenuViewModel.DeathTime"));
                Assert.True(Player.IsDead);

                run.Do("seconds 3");
                Assert.Equal("GameMenuViewModel.ShowDeathMenu: False", run.Do("GameMenuViewModel.ShowDeathMenu"));
                Assert.False(Player.IsDead);
            }
        }

        [Fact]
        public void InSoloSwallowedBuildingsCarsPeopleAndCombosPostTheirKpis()
        {
            using (HostRun run = Enter("EnterSoloGame"))
            {
                Kpis kpis = Kpis.Listen();
                Grow(Player, 1);
                // Items the player can eat, away from the holes (a robot sits on some spawn points).
                List<ItemInfo> items = LevelItemManager.Instance.elementContainer.Where(x => !x.isDead && !x.holeLocked && x.unlocked && x.eatLevel <= 2
                    && LevelItemManager.Instance.holesContainer.All(h => (h.transform.position - x.transform.position).magnitude > 8)).ToList();
                // The filter keeps live, unlocked items not claimed by a hole, with an eatLevel of
                // at most 2 to match the player's level after Grow.
                Eat(run, items.First(x => x.itemType == EatableType.Building));
                Eat(run, items.First(x => x.itemType == EatableType.Human));
                Eat(run, items.First(x => x.itemType == EatableType.Car));
                // The sequence must match exactly: the three meals post one KPI each, in order,
                // and nothing else.
                Assert.Equal(new[] { KPIType.ClassicModeGulpBuilding, KPIType.ClassicModeGulpHuman, KPIType.ClassicModeGulpCar }, kpis.Posted);
                kpis.Posted.Clear();
                foreach (BaseRobot robot in Holes<BaseRobot>().Take(5))
                    Swallow(run, Player, robot);
                run.Do("frames 1");
                // Five robots swallowed in a row post five combo KPIs and a single five-combo one,
                // and no battle-mode combo.
                Assert.Equal(5, kpis.Posted.Count(k => k == KPIType.ClassicModeCombo));
                Assert.Equal(1, kpis.Posted.Count(k => k == KPIType.ClassicModeFiveCombo));
                Assert.DoesNotContain(KPIType.BattleModeCombo, kpis.Posted);

                // Level 10, reached by the player on its meals, is its objective and not a robot's.
                Assert.Equal(10, Player.GetItemLevel());
                // A robot raised by nine levels reaches level 10 as well, yet the MaxLevel count
                // stays at one.
                Grow(Holes<BaseRobot>()[5], 9);
                run.Do("frames 1");
                Assert.Equal(1, kpis.Posted.Count(k => k == KPIType.ClassicModeMaxLevel));
            }
        }

        [Fact]
        public void ASoloRoundEndsWithTheSettlementBoxShowingTheScoreAndTheRank()
        {
            using (var run = new HostRun())
            {
                run.Do("SignInViewModel.ExitCommand");
                run.Do("MainMenuViewModel.EnterSoloGame");
                run.Do("MainMenuViewModel.StartGame");
                // A short round, not to run 90 seconds of frames.
                UnityEngine.Object.FindObjectOfType<RoundTimer>().roundTime = 3;
                run.Do("seconds 3.1");
                // The meal must land inside the 3 s round, and its score is checked in the
                // settlement below.
                Eat(run, LevelItemManager.Instance.elementContainer.First(x => x.itemType == EatableType.Human && !x.holeLocked));
                run.Do("seconds 2");

                Assert.Equal(new[] { "SoloGameSettlementMenu" }, Boxes());
                int score = ScoreViewModel.Instance.PlayerScore;
                Assert.True(score >= 20);
                Assert.Equal(score, ScoreViewModel.Instance.PlayerModel.Score);
                List<int> scores = ScoreViewModel.Instance.PlayersItemList.Select(x => x.Score).ToList();
                // Ties allow a range of ranks. With scores 50, 20, 20 and 10 and the player on 20,
                // one score is higher and three are at least 20, so the rank may be 2 or 3.
                Assert.InRange(ScoreViewModel.Instance.PlayerModel.RankNumber, scores.Count(s => s > score) + 1, scores.Count(s => s >= score));
            }
        }
    }
}
