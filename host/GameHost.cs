using System;
using System.Globalization;
using Gravity.DataBinding;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Unity player's part: the tag and layer tables, the scene builders and prefabs, the
    /// launcher's object, the frame loop, and the typed commands that stand for the views.
    /// </summary>
    public class GameHost
    {
        public const float FrameTime = 1f / 30f;

        bool stopped;

        public bool Ended { get { return stopped || Engine.QuitRequested; } }

        public void Start()
        {
            Engine.Reset();
            Engine.DefineTag("Player", "Enemy", "Item");
            Engine.DefineLayer("Wall", 8);
            Scenes.Register();
            BindingManager.Instance.SourceAdded -= ViewCommands.HandCollectionViews;
            BindingManager.Instance.SourceAdded += ViewCommands.HandCollectionViews;
            new GameObject("Launcher").AddComponent<Launcher>();
            RunFrames(2);
        }

        /// <summary>Ends the run as the player does at exit: OnApplicationQuit to every behaviour.</summary>
        public void Stop()
        {
            if (stopped)
                return;
            stopped = true;
            Engine.Quit();
        }

        public void RunFrames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
                Engine.Frame(FrameTime);
        }

        /// <summary>Runs one command and returns what it prints.</summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return string.Empty;
            switch (words[0])
            {
                case "frames":
                    RunFrames(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return "ok";
                case "seconds":
                    RunFrames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime));
                    return "ok";
                case "scene":
                    return "scenes: " + string.Join(", ", Engine.LoadedScenes);
                case "quit":
                    Stop();
                    return "bye";
            }
            string result;
            if (words[0] == "box")
                result = ViewCommands.Box(words.Length > 1 ? words[1] : null);
            else if (words[0] == "key")
                result = ViewCommands.Key(words[1]);
            else if (words[0] == "axis")
                result = ViewCommands.Axis(words[1], words[2]);
            else
                result = ViewCommands.Member(line.Trim());
            RunFrames(1);
            return result;
        }
    }
}
