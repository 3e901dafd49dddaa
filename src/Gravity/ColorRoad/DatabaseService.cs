using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Keeps the player, inventory and state as one JSON file in Application.persistentDataPath.
    /// The objects it hands out are the live ones; each Update writes the whole file.
    /// </summary>
    public class DatabaseService
    {
        public static DatabaseService Instance { get; } = new DatabaseService();

        private NewUserData data;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "userdata.json"); }
        }

        /// <summary>
        /// Reads the save, or makes a new one for a new player: returns true when it had to.
        /// </summary>
        public bool Load()
        {
            if (File.Exists(FilePath))
            {
                data = JsonConvert.DeserializeObject<NewUserData>(File.ReadAllText(FilePath));
                return false;
            }

            GameDataSet gameData = GameDataSet.Instance;
            gameData.Init();

            Player player = new Player();
            player.Level = gameData.playerLevelDataDictionary.Keys.Min();
            player.CurrentAvatar = gameData.avatarDataDictionary.Values.First(a => a.UnlockType == UnlockType.Default).ItemID;

            data = new NewUserData
            {
                player = player,
                inventory = new Inventory(),
                state = new State(),
                version = new Version { saveVersion = Version.CurrentVersion }
            };
            Save();
            return true;
        }

        public Player FindPlayer()
        {
            return data.player;
        }

        public Inventory FindInventory()
        {
            return data.inventory;
        }

        public State FindState()
        {
            return data.state;
        }

        public void Update(Player player)
        {
            data.player = player;
            Save();
        }

        public void Update(Inventory inventory)
        {
            data.inventory = inventory;
            Save();
        }

        public void Update(State state)
        {
            data.state = state;
            Save();
        }

        public void Shutdown()
        {
            Save();
        }

        private void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
