/*
 * Builds the round's prefabs and registers the mode and map scene builders with Engine. Register
 * has to run before any of these scenes loads, because the scene builders read the static prefab
 * fields it fills. It also calls GameDataSet.Instance.Init before reading the avatar and head
 * label tables. Mode and Map share the helpers Hole, Robot, Item, Child and At, which make named
 * child objects, wire the components' public fields and place objects on the ground plane at y 0.
 */
using System.Collections.Generic;
using Gravity.ColorRoad;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The round's scenes. A mode scene (City, SoloMode, BattleRoyale) holds the round's managers
    /// and view models, and the hole creator with its prefabs and spawn points; the map scene loaded
    /// beside it (Map1, Map2) holds the walls, the eatable items and the car roads. The arena is the
    /// square of BaseRobot.Edge, items on a grid of GridStep.
    /// </summary>
    public static class RoundScenes
    {
        const int EnemyCount = 7;
        const int SwallowedLayer = 9;
        const int GridStep = 16;
        const float HoleRadius = 2f;

        static GameObject playerPrefab, robotPrefab, royaleRobotPrefab, tornadoPrefab, carPrefab;

        public static void Register()
        {
            playerPrefab = Hole<PlayerController>("PlayerHole", "Player").gameObject;
            robotPrefab = Robot<BaseRobot>("Robot").gameObject;
            var royale = Robot<BattleRoyaleRobot>("BattleRoyaleRobot");
            royale.closeTargetWeight = 0.7f;
            royale.targetLockRange = new Vector2(3, 6);
            royale.attackLockRange = new Vector2(2, 5);
            royale.changeTargetRange = new Vector2(3, 6);
            royaleRobotPrefab = royale.gameObject;
            tornadoPrefab = Hole<Tornado>("Tornado", "Enemy").gameObject;
            carPrefab = Engine.CreatePrefab("Car", go => Item<RevivableItemInfo>(go, Ninja.Data.EatableType.Car, 2, 1.5f));

            // Init fills the dictionaries read next, so it must come first. Each avatar then gets
            // an empty prefab under BlackHoles/BlackHole/ by its InGameAssetName, and each head
            // label one under BlackHoles/ by its ModelName.
            GameDataSet.Instance.Init();
            foreach (AvatarData avatar in GameDataSet.Instance.avatarDataDictionary.Values)
                Engine.RegisterPrefab("BlackHoles/BlackHole/" + avatar.InGameAssetName, Engine.CreatePrefab(avatar.InGameAssetName, null));
            foreach (AvatarData label in GameDataSet.Instance.headLabelDataDictionary.Values)
                Engine.RegisterPrefab("BlackHoles/" + label.ModelName, Engine.CreatePrefab(label.ModelName, null));

            // All three mode scenes share the Mode build. SoloMode then sets solo, and
            // BattleRoyale uses the royale robot, gets no tornado prefab and sets roundTime to
            // 150. Map1 and Map2 run the same Map builder.
            Engine.RegisterScene("City", () => Mode(LevelMode.Normal, robotPrefab, tornadoPrefab));
            Engine.RegisterScene("SoloMode", () => Mode(LevelMode.Solo, robotPrefab, tornadoPrefab).solo = true);
            Engine.RegisterScene("BattleRoyale", () => Mode(LevelMode.BattleRoyale, royaleRobotPrefab, null).roundTimer.roundTime = 150);
            Engine.RegisterScene("Map1", Map);
            Engine.RegisterScene("Map2", Map);
        }

        static BlackHoleCreater Mode(LevelMode mode, GameObject robot, GameObject tornado)
        {
            var ui = new GameObject("UI");
            ui.AddComponent<MessageBoxManager>();
            ui.AddComponent<ToastViewModel>();
            var menu = ui.AddComponent<GameMenuViewModel>();
            menu.readyParticle = Child<ParticleSystem>(ui, "ReadyFx");
            menu.deathParticle = Child<ParticleSystem>(ui, "DeathFx");
            menu.alarmParticle = Child<ParticleSystem>(ui, "AlarmFx");
            ui.AddComponent<ScoreViewModel>();
            ui.AddComponent<FollowBlackHoleMenuViewModel>();
            ui.AddComponent<BattleRoyaleViewModel>();
            ui.AddComponent<InGameStartGameViewModel>();
            ui.AddComponent<VirtualFindPlayerViewModel>();

            var items = new GameObject("LevelItems").AddComponent<LevelItemManager>();
            items.levelMode = mode;
            items.topMedal = new GameObject("TopMedal");
            new GameObject("EnemyPositionMonitor").AddComponent<EnemyPositionMonitor>();

            var creater = new GameObject("BlackHoleCreater").AddComponent<BlackHoleCreater>();
            creater.roundTimer = new GameObject("RoundTimer").AddComponent<RoundTimer>();
            creater.enemyCount = EnemyCount;
            creater.tornadoSpawnTime = 30;
            creater.playerPrefab = playerPrefab;
            creater.tornadoPrefab = tornado;
            creater.enemySpawnConfig = new List<BlackHoleCreater.SpawnWeightConfig>
            {
                new BlackHoleCreater.SpawnWeightConfig { levelMin = 1, levelMax = 1000, enemyConfig = new[] { new BlackHoleCreater.EnemyConfig { prefab = robot, weight = 1 } } },
            };
            creater.spwanLevelConfig = new BlackHoleCreater.SpawnLevelConfig { defaultLevel = new Vector2(1, 5), levelConfig = new BlackHoleCreater.SceneEnemyConfig[0] };
            // This reads VirtualHeadController.Instance, which the MainMenu scene creates and
            // keeps across scenes, so a mode scene needs MainMenu to have been built before it.
            creater.allFlagHeadName = new List<string>(VirtualHeadController.Instance.flagIcons);
            var points = new List<Transform>();
            // Sixteen spawn points, one for each pair of x and z in -80, -32, 32 and 80, each a
            // Spawn child of the creator.
            foreach (int x in new[] { -80, -32, 32, 80 })
                foreach (int z in new[] { -80, -32, 32, 80 })
                    points.Add(At(Child<Transform>(creater.gameObject, "Spawn"), x, z));
            creater.createPositions = points.ToArray();
            return creater;
        }

        /// <summary>The walls round the arena, a grid of buildings and people, and two car roads.</summary>
        static void Map()
        {
            // Walls stand 4 units outside BaseRobot.Edge on the Wall layer. Each collider is 2
            // thick across its side's axis, 10 high and 2 × edge long, so neighbouring walls reach
            // each other at the corners.
            float edge = BaseRobot.Edge + 4;
            foreach (Vector3 side in new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) })
            {
                var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Wall") };
                wall.transform.position = side * edge;
                wall.AddComponent<BoxCollider>().size = side.x != 0 ? new Vector3(2, 10, 2 * edge) : new Vector3(2 * edge, 10, 2);
            }

            // Items fill every cell from -count to count on both axes, GridStep apart. With count
            // 2 that is a 5 by 5 grid of 25 items, at -32, -16, 0, 16 and 32.
            int count = (int)BaseRobot.Edge / GridStep;
            for (int i = -count; i <= count; i++)
                for (int j = -count; j <= count; j++)
                {
                    // Even i + j gives a building and odd a person, a checkerboard. A negative odd
                    // sum gives -1 under C#'s %, which is still not 0, so the pattern holds below
                    // zero too.
                    bool building = (i + j) % 2 == 0;
                    var item = new GameObject(building ? "Building" : "Person");
                    At(item.transform, i * GridStep, j * GridStep);
                    // i - j is at least -2 × count, so adding 4 × count keeps the sum
                    // non-negative, and % 5 then gives 0 to 4, for levels 1 to 5. With count 2, i
                    // = 0 and j = 0 give 8 % 5 = 3, so level 4 and size 1 + 4 × 0.5 = 3. People
                    // are level 1 with size 0.5.
                    int level = building ? 1 + (i - j + 4 * count) % 5 : 1;
                    // Only diagonal cells with i == j are locked. Their i + j is always even, so
                    // they are always buildings.
                    Item<ItemInfo>(item, building ? Ninja.Data.EatableType.Building : Ninja.Data.EatableType.Human, level, building ? 1 + level * 0.5f : 0.5f).unlocked = !building || i != j;
                }

            var spawner = new GameObject("ElementSpawnManager").AddComponent<ElementSpawnManager>();
            spawner.prefab = carPrefab;
            var roads = new List<BaseSpawnUnit>();
            // Two roads, at z -56 and 56. Each is a CarBorn with RoadPoint children at x -136, 0
            // and 136, a timeInterval of 5 and a maxCount of 3.
            foreach (int z in new[] { -56, 56 })
            {
                var road = new GameObject("CarBorn").AddComponent<CarBorn>();
                road.timeInterval = 5;
                road.maxCount = 3;
                foreach (int x in new[] { -136, 0, 136 })
                    At(Child<Transform>(road.gameObject, "RoadPoint"), x, z);
                roads.Add(road);
            }
            spawner.spawnUnits = roads.ToArray();
        }

        /// <summary>An eatable item on go: ItemInfo and AdsorbedItem on the root, its collider on a child, both tagged Item.</summary>
        static T Item<T>(GameObject go, Ninja.Data.EatableType type, int level, float size) where T : ItemInfo
        {
            go.tag = "Item";
            var info = go.AddComponent<T>();
            info.itemType = type;
            info.eatLevel = level;
            // Both values scale with the level: a level 3 item gives 20 × 3 = 60 experience and
            // has a robotRequireSize of 3.
            info.rewardExp = 20 * level;
            info.robotRequireSize = level;
            var adsorbed = go.AddComponent<AdsorbedItem>();
            adsorbed.itemInfo = info;
            adsorbed.hintLessLevel = 1;
            // Each Curve goes from start at 0, through middle at 0.5, to 0 at 1. So two curves
            // stay flat at 0, and the X and Y cant-adsorb curves rise to 1 at the midpoint and
            // fall back.
            adsorbed.adsorbeYCurve = Curve(0, 0);
            adsorbed.cantAdsorbeXCurve = Curve(0, 1);
            adsorbed.cantAdsorbeYCurve = Curve(0, 1);
            adsorbed.cantAdsorbeZCurve = Curve(0, 0);
            info.adsorbedItem = adsorbed;
            var body = Child<BoxCollider>(go, "Body");
            body.size = Vector3.one * size;
            body.gameObject.tag = "Item";
            return info;
        }

        /// <summary>A hole prefab: a trigger sphere on the root, the picture with the sensor under it, and the parts the hole scripts move.</summary>
        static T Hole<T>(string name, string tag, System.Action<T> wire = null) where T : PlayerController
        {
            // The component is captured inside the builder callback. Returning it after
            // CreatePrefab relies on the builder having run by then, and Register reads its
            // gameObject at once.
            T hole = null;
            Engine.CreatePrefab(name, go =>
            {
                go.tag = tag;
                var body = go.AddComponent<SphereCollider>();
                body.isTrigger = true;
                body.radius = HoleRadius;
                hole = go.AddComponent<T>();
                hole.targetTags = new[] { "Item" };
                hole.acceleration = 20;
                hole.targetLayer = SwallowedLayer;
                hole.deadTime = 5;
                hole.scoreTextShowTime = 2;
                hole.blackHolePic = Child<Transform>(go, "Picture").gameObject;
                var sensor = Child<SphereCollider>(hole.blackHolePic, "Sensor");
                sensor.isTrigger = true;
                sensor.radius = HoleRadius;
                hole.targetSensor = sensor.gameObject.AddComponent<SensorController>();
                hole.pipe = Child<Transform>(go, "Pipe");
                hole.currentCamera = Child<Transform>(go, "Camera").gameObject;
                hole.uiCamera = Child<Transform>(go, "UICamera").gameObject;
                hole.expImage = Child<Image>(hole.uiCamera, "Exp");
                hole.directionFlag = Child<Transform>(go, "Direction").gameObject;
                hole.levelUpEffect = Child<ParticleSystem>(go, "LevelUpFx");
                hole.avatarObj = Child<Transform>(go, "Avatar").gameObject;
                hole.medalPivot = Child<Transform>(go, "Medal");
                hole.scoreAnimator = Child<Animator>(go, "Score");
                // wire runs last, after every shared field is set, so Robot can hang its label
                // canvas under uiCamera.
                if (wire != null)
                    wire(hole);
            });
            return hole;
        }

        /// <summary>A robot hole: its name, level badge and head label on a canvas over it.</summary>
        static T Robot<T>(string name) where T : BaseRobot
        {
            return Hole<T>(name, "Enemy", robot =>
            {
                var label = Child<Canvas>(robot.uiCamera, "Label").gameObject;
                robot.canvas = label.GetComponent<Canvas>();
                robot.enemyNameText = Child<Text>(label, "Name");
                robot.iconBg = new GameObject[3];
                robot.iconStar = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    robot.iconBg[i] = Child<Transform>(label, "LevelBg").gameObject;
                    robot.iconStar[i] = Child<Transform>(label, "LevelStar").gameObject;
                    robot.iconBg[i].SetActive(false);
                    robot.iconStar[i].SetActive(false);
                }
                robot.headInstantiatePivort = Child<PrefabInstantiateHelper>(label, "HeadLabel");
                robot.headInstantiatePivort.content = Child<Transform>(robot.headInstantiatePivort.gameObject, "Content");
            });
        }

        static AnimationCurve Curve(float start, float middle)
        {
            return new AnimationCurve(new Keyframe(0, start), new Keyframe(0.5f, middle), new Keyframe(1, 0));
        }

        static Transform At(Transform t, float x, float z)
        {
            t.position = new Vector3(x, 0, z);
            return t;
        }

        /// <summary>
        /// A new GameObject already has a Transform, which GetComponent returns; any other T is
        /// added. Passing false keeps the child's local transform at identity, so it starts at its
        /// parent's position.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }
    }
}
