/*
 * Registers the MainMenu scene builder and then the round scenes. MainMenu builds the menu's view
 * models, a red point manager wired before it wakes, the gacha wheel, the particle controller and
 * the objects kept across scenes. It hands the Flags list to MainMenuViewModel and
 * VirtualHeadController, and the mode scenes later copy it from the latter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene builders: each creates the objects and wired fields that the game's code uses in
    /// that scene, with placeholder art.
    /// </summary>
    public static class Scenes
    {
        static readonly string[] Flags = { "ICON_qizi_1", "ICON_qizi_2", "ICON_qizi_3", "ICON_qizi_4" };

        public static void Register()
        {
            Engine.RegisterScene("MainMenu", MainMenu);
            RoundScenes.Register();
        }

        static void MainMenu()
        {
            var ui = new GameObject("UI");
            ui.AddComponent<ScreenManagerEx>();
            ui.AddComponent<MessageBoxManager>();
            ui.AddComponent<ToastViewModel>();
            // Going through Loaded means RedPoints fills itemArray and observerArray on a prefab
            // first; the scene keeps the instantiated copy.
            Loaded<RedPointManager>("RedPointManager", RedPoints);
            ui.AddComponent<MainMenuViewModel>().flags = Flags;
            ui.AddComponent<SignInViewModel>();
            ui.AddComponent<AvatarViewModel>();
            ui.AddComponent<AchivementViewModel>();
            ui.AddComponent<DailyMissionViewModel>();
            ui.AddComponent<GameAssetsViewModel>();
            ui.AddComponent<TermlyAvatarViewModel>();
            ui.AddComponent<VirtualFindPlayerViewModel>();
            GachaBox(ui);

            var effects = new GameObject("Effects").AddComponent<ParticleController>();
            effects.unlockFx = Child<ParticleSystem>(effects.gameObject, "UnlockFx");
            effects.unlockAssetsFx = Child<ParticleSystem>(effects.gameObject, "UnlockAssetsFx");
            effects.goldFx = Child<ParticleSystem>(effects.gameObject, "GoldFx");
            effects.expFx = Child<ParticleSystem>(effects.gameObject, "ExpFx");

            // Kept across scenes: each removes itself when a later MainMenu makes another.
            new GameObject("VirtualHeadController").AddComponent<VirtualHeadController>().flagIcons = Flags;
            var audio = new GameObject("GameAudioManager");
            audio.AddComponent<AudioSource>();
            audio.AddComponent<GameAudioManager>();
            new GameObject("GlobalInfoManager").AddComponent<GlobalInfoManager>();
            new GameObject("RewardGetter").AddComponent<RewardGetter>();
        }

        /// <summary>The wheel, its category effects, and the view's GachaBoxComponent binding.</summary>
        static void GachaBox(GameObject ui)
        {
            // The wheel object carries the GachaBoxCategory that the view model also gets as
            // GachaBoxComponent, so the rotated object and the category config are one object.
            var gacha = ui.AddComponent<GachaBoxViewModel>();
            gacha.rotateGameObject = new GameObject("Wheel");
            gacha.speedUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            var category = gacha.rotateGameObject.AddComponent<GachaBoxCategory>();
            // The categories alternate round the wheel in quarters. Gold covers 0–90 and 180–270
            // degrees and Prize covers 90–180 and 270–360, so together they span the full circle.
            category.categoryConfig = new List<GachaBoxCategory.CategoryConfig>
            {
                Category(category.gameObject, "Gold", new Vector2(0, 90), new Vector2(180, 270)),
                Category(category.gameObject, "Prize", new Vector2(90, 180), new Vector2(270, 360)),
            };
            gacha.GachaBoxComponent = category;
        }

        /// <summary>
        /// Makes one angle entry per range, each with its own effect child named id plus Fx on the
        /// wheel, so Gold gets two GoldFx children and Prize two PrizeFx.
        /// </summary>
        static GachaBoxCategory.CategoryConfig Category(GameObject wheel, string id, params Vector2[] ranges)
        {
            var config = new GachaBoxCategory.CategoryConfig { categoryID = id, angleConfig = new List<GachaBoxCategory.CategoryAngleConfig>() };
            foreach (Vector2 range in ranges)
                config.angleConfig.Add(new GachaBoxCategory.CategoryAngleConfig { angleRange = range, gameObject = Child<Transform>(wheel, id + "Fx").gameObject });
            return config;
        }

        /// <summary>The mission categories feed the achievement tabs' and the daily missions' badges; the tabs feed the main menu's.</summary>
        static void RedPoints(RedPointManager points)
        {
            points.itemArray = new[]
            {
                new RedPointManager.RedNodeItem { category = BaseNodeType.AchivementGame, observerNodes = new[] { ObserverType.Achivement_GameIcon } },
                new RedPointManager.RedNodeItem { category = BaseNodeType.AchivementPlayer, observerNodes = new[] { ObserverType.Achivement_PlayerIcon } },
                new RedPointManager.RedNodeItem { category = BaseNodeType.DailyMission, observerNodes = new[] { ObserverType.DailyMissionIcon } },
            };
            // Both achievement icons name MainMenuAchivementIcon as their next node. The main menu
            // and daily mission icons have no next nodes, so the chain ends at them.
            points.observerArray = new[]
            {
                new RedPointManager.RedNodeObserverItem { observer = ObserverType.Achivement_GameIcon, nextNodeItems = new[] { ObserverType.MainMenuAchivementIcon } },
                new RedPointManager.RedNodeObserverItem { observer = ObserverType.Achivement_PlayerIcon, nextNodeItems = new[] { ObserverType.MainMenuAchivementIcon } },
                new RedPointManager.RedNodeObserverItem { observer = ObserverType.MainMenuAchivementIcon },
                new RedPointManager.RedNodeObserverItem { observer = ObserverType.DailyMissionIcon },
            };
        }

        /// <summary>A component whose fields are set before its Awake, as a scene's saved fields are: wired on a prefab, then instantiated.</summary>
        static T Loaded<T>(string name, System.Action<T> wire) where T : Component
        {
            // The wire callback works on the component of the prefab, while the method returns the
            // component of the instance.
            GameObject prefab = Engine.CreatePrefab(name, go => wire(go.AddComponent<T>()));
            return Object.Instantiate(prefab).GetComponent<T>();
        }

        /// <summary>
        /// Unlike RoundScenes.Child, SetParent keeps the world position here, so the new object
        /// stays at the origin whatever its parent's position.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }
    }
}
