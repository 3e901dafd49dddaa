using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        [Fact]
        public void AClassicRoundRunsFromTheReadyCountdownToTheSettlementBox()
        {
            var log = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                using (var run = new HostRun())
                {
                    LevelLoaderManager.LoadScene(new[] { "City", "Map1" });
                    run.Do("frames 1");
                    Assert.Equal(new[] { "City", "Map1" }, Engine.LoadedScenes);
                    Assert.Equal("GameMenuViewModel.ReadyTime: 3", run.Do("GameMenuViewModel.ReadyTime"));
                    Assert.Equal("GameMenuViewModel.MenuSwitcher: ReadyMenu", run.Do("GameMenuViewModel.MenuSwitcher"));
                    run.Do("seconds 2");
                    Assert.Equal("GameMenuViewModel.IsReady: False", run.Do("GameMenuViewModel.IsReady"));

                    run.Do("seconds 2");
                    Assert.Equal("GameMenuViewModel.IsReady: True", run.Do("GameMenuViewModel.IsReady"));
                    Assert.Equal("GameMenuViewModel.RoundTime: 01:29", run.Do("GameMenuViewModel.RoundTime"));
                    Assert.Equal("no boxes", run.Do("box"));

                    run.Do("seconds 90");
                    Assert.StartsWith("GameSettlementMenu:", run.Do("box"));
                    Assert.Equal("GameMenuViewModel.RoundTime: 00:00", run.Do("GameMenuViewModel.RoundTime"));
                    Assert.Matches("RankNumber=[1-8],", run.Do("ScoreViewModel.PlayerModel"));
                }
            }
            finally
            {
                Console.SetOut(stdout);
            }
            Assert.DoesNotContain("Error:", log.ToString());
            Assert.DoesNotContain("Exception:", log.ToString());
        }
    }
}
