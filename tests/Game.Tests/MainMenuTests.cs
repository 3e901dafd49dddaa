using System;
using System.IO;
using Gravity.DataBinding;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void AStartShowsThePlayerFromTheSaveAndBindsEveryMenuScreenWithoutErrors()
        {
            string folder;
            using (var run = new HostRun())
                folder = run.Folder;
            string file = Path.Combine(folder, "userdata.json");
            JObject save = JObject.Parse(File.ReadAllText(file));
            save["player"]["Username"] = "Ann";
            save["player"]["Level"] = 5;
            save["player"]["TotalExp"] = 1150;
            save["player"]["CurrentLevelExp"] = 150;
            File.WriteAllText(file, save.ToString());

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
                    foreach (string screen in new[] { "MainMenuViewModel", "SignInViewModel", "AvatarViewModel", "GachaBoxViewModel",
                        "AchivementViewModel", "DailyMissionViewModel", "GameAssetsViewModel", "ToastViewModel", "RedPointManager", "TermlyAvatarViewModel" })
                        Assert.NotNull(BindingManager.Instance.GetSource(screen));
                    run.Do("quit");
                }
            }
            finally
            {
                Console.SetOut(stdout);
            }
            Assert.DoesNotContain("Error", output.ToString());
            Assert.DoesNotContain("Exception", output.ToString());
        }
    }
}
