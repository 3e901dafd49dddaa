using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene builders: each creates the objects and wired fields that the game's code uses in
    /// that scene, with placeholder art.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("MainMenu", MainMenu);
        }

        static void MainMenu()
        {
            var ui = new GameObject("UI");
            ui.AddComponent<ScreenManagerEx>();
            ui.AddComponent<MessageBoxManager>();
            ui.AddComponent<ToastViewModel>();
        }
    }
}
