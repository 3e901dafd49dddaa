using System;
using System.IO;
using Gravity.ColorRoad;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A fresh save and local server, wired to the client as the launcher does. Inventory and State
    /// are BagManager's mirrors of the pushes; Player is PlayerCharacter's mirror. Saved* are the server's live save
    /// objects, through which tests move dates back a day.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        // A new server per test: the singleton would keep the task handles of an earlier test.
        public readonly LocalServerService Server = new LocalServerService();
        public static DateTime Yesterday { get { return DateTime.Now.AddDays(-1); } }
        readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
            Engine.Reset();
            ClientService client = ClientService.Instance;
            client.ServerService = Server;
            Server.clientService = client;
            _ = PlayerCharacter.Instance;
            _ = BagManager.Instance;
            Start();
        }

        public InventoryMessageEx Inventory { get { return BagManager.Instance.InventoryMsg; } }
        public StateMessageEx State { get { return BagManager.Instance.StateMsg; } }
        public PlayerMessage Player { get { return PlayerCharacter.Instance.PlayerMsg; } }
        public Player SavedPlayer { get { return DatabaseService.Instance.FindPlayer(); } }
        public Inventory SavedInventory { get { return DatabaseService.Instance.FindInventory(); } }
        public State SavedState { get { return DatabaseService.Instance.FindState(); } }

        public void Start()
        {
            Server.Init();
            Server.GetPlayerData();
            Server.GetInventoryData();
            Server.GetStateData();
            Server.BeginGame();
        }

        public void Dispose()
        {
            Server.Shutdown();
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            Directory.Delete(folder, true);
        }
    }
}
