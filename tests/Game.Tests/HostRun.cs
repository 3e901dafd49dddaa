using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
    /// <summary>
    /// The game started by the host, as a user starts it, on a save folder of its own.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string Folder;
        public GameHost Host { get; private set; }

        public HostRun(string folder = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Folder);
            Host = new GameHost();
            Host.Start();
        }

        public string SaveFile { get { return Path.Combine(Folder, "userdata.json"); } }

        /// <summary>The names of the open message boxes, the top one last.</summary>
        public static string[] Boxes() { return MessageBoxManager.Instance.Boxes.Select(box => box.Key).ToArray(); }

        /// <summary>Edits the save in the folder, for the next start to find.</summary>
        public static void EditSave(string folder, Action<JObject> edit)
        {
            string file = Path.Combine(folder, "userdata.json");
            JObject save = JObject.Parse(File.ReadAllText(file));
            edit(save);
            File.WriteAllText(file, save.ToString());
        }

        public string Do(string command)
        {
            return Host.Execute(command);
        }

        public void Dispose()
        {
            Host.Stop();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        }
    }
}
