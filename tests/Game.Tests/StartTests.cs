/*
 * Runs the game through HostRun and checks start-up, request timing and the daily reset against
 * the save file on disk. Start-up is expected to write the save, load MainMenu and stamp today's
 * start time. Quitting is expected to write the player back with a play duration. Server requests
 * are answered on the next frame, not at once. The day test reuses one save folder across three
 * runs and moves the last start back a day before the third.
 */
using System;
using System.IO;
using System.Linq;
using Gravity.ColorRoad;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartingMakesTheSaveAndLoadsTheMainMenuAndQuittingSavesThePlayer()
        {
            using (var run = new HostRun())
            {
                Assert.True(File.Exists(run.SaveFile));
                Assert.Equal(new[] { "MainMenu" }, Engine.LoadedScenes);
                PlayerMessage player = PlayerCharacter.Instance.PlayerMsg;
                Assert.Equal("Avatar1", player.CurrentAvatar);
                Assert.Equal(DateTime.Today, player.LastStartGameTime.Date);

                run.Do("seconds 2");
                Assert.Equal("bye", run.Do("quit"));
                Assert.True(run.Host.Ended);
                JObject save = JObject.Parse(File.ReadAllText(run.SaveFile));
                Assert.Equal("Avatar1", (string)save["player"]["CurrentAvatar"]);
                // Two seconds pass before quitting, so the stored daily duration must be above
                // zero.
                Assert.True(TimeSpan.Parse((string)save["player"]["DailyLastGameDuration"]) > TimeSpan.Zero);
            }
        }

        [Fact]
        public void ARequestIsServedOnTheNextFrame()
        {
            using (var run = new HostRun())
            {
                AccountResult? reply = null;
                Action<AccountResult> handler = result => reply = result;
                ClientService.Instance.ServerService.SetUsername("Ann");
                // Subscribing after the request was sent still catches the reply, because the
                // reply only comes on the next frame. The finally block detaches the handler from
                // the ClientService instance.
                ClientService.Instance.ReplySetUsernameEvent += handler;
                try
                {
                    Assert.Null(reply);
                    run.Do("frames 1");
                    Assert.Equal(AccountResult.Success, reply);
                    Assert.Equal("Ann", PlayerCharacter.Instance.PlayerName);
                }
                finally
                {
                    ClientService.Instance.ReplySetUsernameEvent -= handler;
                }
            }
        }

        [Fact]
        public void ADayResetsOnlyOnALaterDay()
        {
            string folder;
            int[] missions;
            using (var run = new HostRun())
            {
                folder = run.Folder;
                missions = BagManager.Instance.StateMsg.DailyMissionItems.Keys.ToArray();
                DatabaseService.Instance.FindPlayer().GachaBoxTimes = 2;
            }

            using (var run = new HostRun(folder))
            {
                // On a restart the same day, the value written to the saved player in the first
                // run survives, and the daily missions keep their keys.
                Assert.Equal(2, PlayerCharacter.Instance.PlayerMsg.GachaBoxTimes);
                Assert.Equal(missions, BagManager.Instance.StateMsg.DailyMissionItems.Keys);
            }

            // The start time is moved back one day, so the next run sees a later day. It resets
            // GachaBoxTimes to zero and deals the same number of missions.
            HostRun.EditSave(folder, save => save["player"]["LastStartGameTime"] = DateTime.Now.AddDays(-1));
            using (var run = new HostRun(folder))
            {
                Assert.Equal(0, PlayerCharacter.Instance.PlayerMsg.GachaBoxTimes);
                Assert.Equal(missions.Length, BagManager.Instance.StateMsg.DailyMissionItems.Count);
            }
        }
    }
}
