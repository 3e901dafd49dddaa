using System;
using System.IO;
using Gravity.ColorRoad;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A fresh save and local server, wired to the client as the launcher does. Inventory and State
    /// hold the last pushes; Player is PlayerCharacter's mirror. Saved* are the server's live save
    /// objects, through which tests move dates back a day.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        // A new server per test: the singleton would keep the task handles of an earlier test.
        public readonly LocalServerService Server = new LocalServerService();
        public readonly InventoryMessageEx Inventory = new InventoryMessageEx();
        public readonly StateMessageEx State = new StateMessageEx();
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
            client.PushInventoryDataEvent += Inventory.Deserialize;
            client.PushStateDataEvent += State.Deserialize;
            Start();
        }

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
            ClientService.Instance.PushInventoryDataEvent -= Inventory.Deserialize;
            ClientService.Instance.PushStateDataEvent -= State.Deserialize;
            Server.Shutdown();
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            Directory.Delete(folder, true);
        }
    }
}
