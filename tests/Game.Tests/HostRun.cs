using System;
using System.IO;
using Host;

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
