/*
 * Sets up a battle-royale round. Start picks the enemy weight table matching the player's level,
 * turns the weights into cumulative probabilities, spawns the player's hole and then enemyCount
 * robots, and starts periodic tornado waves when a tornado prefab is set. Spawn points come from a
 * swap-to-end shuffle over createPositions; each GetRandomIndex call stores its pick in
 * createPosition, which both creation methods read, so it must run just before each. Names are
 * drawn without repeats from nameDataList after the player's name is removed, and avatars are
 * drawn without repeats from a pool that refills when empty.
 */
using UnityEngine;
using System.Collections;
using Gravity.ColorRoad;
using System.Collections.Generic;

public class BlackHoleCreater : MonoBehaviour
{
    /// <summary>
    /// Tornadoes spawned per wave.
    /// </summary>
    private const int TornadoCount = 3;
    /// <summary>
    /// Radius of the sphere around the world origin from which tornado positions are drawn; y is
    /// then set to the first spawn point's height.
    /// </summary>
    private const float TornadoSpawnRange = 130f;

    /// <summary>
    /// weight is relative; propability is filled in Start as the running sum of normalized weights,
    /// so the last entry reaches 1.
    /// </summary>
    [System.Serializable]
    public class EnemyConfig
    {
        public GameObject prefab;
        public float weight;
        internal float propability;
    }

    /// <summary>
    /// level is a min and max enemy level, used when the current scene asset name equals sceneName.
    /// </summary>
    [System.Serializable]
    public class SceneEnemyConfig
    {
        public string sceneName;
        public Vector2 level;
    }

    /// <summary>
    /// Chosen when the player's level lies in levelMin to levelMax, both inclusive.
    /// </summary>
    [System.Serializable]
    public class SpawnWeightConfig
    {
        public int levelMin;
        public int levelMax;
        public EnemyConfig[] enemyConfig;
    }

    [System.Serializable]
    public class SpawnLevelConfig
    {
        public Vector2 defaultLevel;
        public SceneEnemyConfig[] levelConfig;
    }

    /// <summary>
    /// Int Random.Range excludes the upper bound, so the default gives start levels 2 to 9.
    /// </summary>
    public Vector2 tornadoInitLevel = new Vector2(2, 10);

    /// <summary>
    /// Seconds between tornado waves.
    /// </summary>
    public float tornadoSpawnTime;

    /// <summary>
    /// Height at which holes are placed; only x and z come from the spawn point.
    /// </summary>
    public float positionYRaise;

    public int enemyCount;

    public GameObject playerPrefab;

    public GameObject tornadoPrefab;

    public List<SpawnWeightConfig> enemySpawnConfig;

    public SpawnLevelConfig spwanLevelConfig;

    public Transform[] createPositions;

    public RoundTimer roundTimer;

    /// <summary>
    /// When true, the player is not made the position monitor's center target.
    /// </summary>
    public bool solo = false;

    /// <summary>
    /// The player's flag name counts as a flag head only when listed here.
    /// </summary>
    public List<string> allFlagHeadName;

    private List<string> nameDataList;
    private Transform createPosition;
    private int Id;
    //-1为最后一个可生成点坐标的下标
    private int endIndex;
    private List<EnemyConfig> enemyPrefabs;
    /// <summary>
    /// validAvatarContainer is the refill source; randomAvatarContainer is the pool that
    /// GetRandomAvatar draws from and empties.
    /// </summary>
    private List<string> validAvatarContainer = null;
    private List<string> randomAvatarContainer = null;

    private void Start()
    {
        // Init runs before the name and avatar data are read.
        GameDataSet.Instance.Init();
        var tempNameDataList = GameDataSet.Instance.nameDataList;

        nameDataList = new List<string>();

        if(tempNameDataList != null)
            nameDataList.AddRange(tempNameDataList);

        endIndex = createPositions.Length - 1;
        Id = 1;

        // Level 1 is assumed when there is no player message.
        int playerLevel = PlayerCharacter.Instance.PlayerMsg != null ? PlayerCharacter.Instance.PlayerMsg.Level : 1;
        var spawnInfo = this.enemySpawnConfig.Find(x => {
            return playerLevel >= x.levelMin && playerLevel <= x.levelMax;
        });

        var prefabConfig = spawnInfo.enemyConfig;
        this.enemyPrefabs = new List<EnemyConfig>();

        float total = 0;

        foreach (var enemy in prefabConfig)
        {
            this.enemyPrefabs.Add(enemy);
            total += enemy.weight;
        }

        // Example: weights 2, 1, 1 give a total of 4 and cumulative values 0.5, 0.75, 1.0; a roll
        // of 0.6 in CreateEnemies picks the second prefab.
        float currentPropability = 0f;
        foreach (var enemy in this.enemyPrefabs)
        {
            enemy.propability = currentPropability + enemy.weight / total;
            currentPropability = enemy.propability;
        }

        this.validAvatarContainer = new List<string>();
        this.randomAvatarContainer = new List<string>();
        foreach (var pair in GameDataSet.Instance.avatarDataDictionary)
        {
            validAvatarContainer.Add(pair.Value.InGameAssetName);
            randomAvatarContainer.Add(pair.Value.InGameAssetName);
        }

        // The player is created first so its name is out of nameDataList before enemies draw
        // names.
        CreatePlayerBlackHole(GetRandomIndex());
        CreateEnemies();

        if(tornadoPrefab != null)
        {
            StartCoroutine(SpawnTornado());
        }
    }

    private IEnumerator SpawnTornado()
    {
        while (true)
        {
            // isGameOver is checked before each wait, not after it, so the loop ends at the first
            // check after the round is over.
            if (roundTimer.isGameOver)
            {
                break;
            }

            yield return new WaitForSeconds(this.tornadoSpawnTime);

            for (int i = 0; i < TornadoCount; i++)
            {
                float y = createPositions[0].position.y;

                Vector3 pos = Random.insideUnitSphere * TornadoSpawnRange;
                pos.y = y;

                GameObject tornado = Instantiate(tornadoPrefab, pos, Quaternion.identity);
                tornado.GetComponent<Tornado>().startLevel = Random.Range((int) tornadoInitLevel.x, (int) tornadoInitLevel.y);
            }
        }
    } 

    private string GetRandomAvatar()
    {
        //get the one until the container is empty
        if (this.randomAvatarContainer.Count == 0)
        {
            // Repeats occur only after every avatar in the pool has been used once.
            this.randomAvatarContainer.AddRange(this.validAvatarContainer);
        }

        int index = Random.Range(0, this.randomAvatarContainer.Count);
        string result = this.randomAvatarContainer[index];

        this.randomAvatarContainer.RemoveAt(index);

        return result;
    }

    public void CreateEnemies()
    {
        for (int i = 0; i < enemyCount; i++)
        {
            var enemyName = GetRandomName();

            // Icons are taken by enemy index, so enemy i gets entry i of the virtual head list, or
            // no icon when the list is shorter.
            var headIcon = GetRandomHeadIcon(i);
            var isFlagHead = VerifyIconIsFlagHead(i);

            float random = UnityEngine.Random.Range(0f, 1f);

            // Picks the first entry whose cumulative probability is at least the roll.
            var prefab = this.enemyPrefabs.Find(x => { return random <= x.propability; }).prefab;


            CreateEnemyBlackHole(GetRandomIndex(), prefab, enemyName, GetRandomHeadLabelName(), headIcon, isFlagHead);
            //添加黑洞入榜
            ScoreViewModel.Instance.AddBalckHoleInfo(enemyName, headIcon, isFlagHead, 1, 0, 1);
        }
    }

    private void CreatePlayerBlackHole(int index)
    {
        // createPosition was just set by the GetRandomIndex call made for the argument.
        var position = new Vector3(createPosition.position.x, this.positionYRaise, createPosition.position.z);
        GameObject playerObject = Instantiate(playerPrefab, position, Quaternion.identity);
        PlayerController player = playerObject.GetComponent<PlayerController>();

        player.playerName = PlayerCharacter.Instance.PlayerName;
        player.headLabelPrefabName = PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel;

        AvatarData currentAvatarData = GameDataSet.Instance.GetAvatarData(PlayerCharacter.Instance.CurrentAvatar);
        // Removed from the refill source only, so enemies stop receiving this avatar once the pool
        // first refills.
        this.validAvatarContainer.Remove(currentAvatarData.InGameAssetName);

        player.InstantiateBlackHoleAvatar(currentAvatarData);
        player.isPlayer = true;
        roundTimer.uiCamera = player.uiCamera;
        GameMenuViewModel.Instance.uiCamera = player.uiCamera;

        if (!this.solo)
        {
            EnemyPositionMonitor.Instance.centerTarget = player.transform;
        }

        this.setRandomDirection(player);

        var flagHead = PlayerCharacter.Instance.PlayerMsg.FlagName;
        var isFlagHead = this.allFlagHeadName.Contains(flagHead);

        //添加在排行榜
        ScoreViewModel.Instance.SetPlayerInfo(
            PlayerCharacter.Instance.PlayerName,
            flagHead,
            isFlagHead,
            1,
            0
        );
        ScoreViewModel.Instance.AddBalckHoleInfo(PlayerCharacter.Instance.PlayerName, flagHead, isFlagHead, 1, 0, 1, true);

        player.headIcon = flagHead;
        player.isFlagHead = isFlagHead;

        //暂时给男主角添加
        FollowBlackHoleMenuViewModel.Instance.AddPlayerBalckHoleInfo(
            PlayerCharacter.Instance.PlayerName,
            PlayerCharacter.Instance.Level,
            this.GetIconBgName(true),
            this.GetStarCount(true)
        );

        // Keeps enemies, which draw from nameDataList afterwards, from getting the player's name.
        var nameIndex = nameDataList.IndexOf(player.playerName);
        if (nameIndex != -1)
        {
            nameDataList.RemoveAt(nameIndex);
        }

        ScoreViewModel.Instance.player = player;
        player.transform.SetParent(LevelItemManager.Instance.transform);
    }

    private void setRandomDirection(PlayerController player)
    {
        // Faces the player along one of four directions: 0, 90, 180 or 270 degrees.
        int currentRandom = Random.Range(0, 4);
        player.transform.rotation = Quaternion.Euler(0, currentRandom * 90, 0);
    }

    private string GetIconBgName(bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return null;
        }
        // Three levels share a background: levels 1 to 3 give index 0, levels 4 to 6 give index 1,
        // up to 13 to 15 giving index 4; higher levels fall through to null.
        int iconBgIndex = (PlayerCharacter.Instance.Level - 1) / 3;
        switch (iconBgIndex)
        {
            case 0:
                return "ICON_dengji_01";
            case 1:
                return "ICON_dengji_02";
            case 2:
                return "ICON_dengji_03";
            case 3:
                return "ICON_dengji_04";
            case 4:
                return "ICON_dengji_05";
        }
        return null;
    }

    private int GetStarCount(bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return -1;
        }
        // Position within the three-level band: level 1 gives 0, level 5 gives 1, level 9 gives 2.
        return (PlayerCharacter.Instance.Level - 1) % 3;
    }

    private void CreateEnemyBlackHole(int index, GameObject prefab, string enemyName, string headLabelName, string headIcon, bool isFlagHead = false)
    {
        var position = new Vector3(createPosition.position.x, this.positionYRaise, createPosition.position.z);
        var enemyBlackHole = Instantiate(prefab, position, Quaternion.identity);

        var robot = enemyBlackHole.GetComponent<BaseRobot>();

        robot.playerName = enemyName;
        robot.headLabelPrefabName = headLabelName;
        robot.headIcon = headIcon;
        robot.isFlagHead = isFlagHead;
        robot.InstantiateBlackHoleAvatar(GetRandomAvatar());
        enemyBlackHole.transform.SetParent(LevelItemManager.Instance.transform);

        // The first scene entry matching the current scene asset wins, else defaultLevel applies.
        Vector2 level = this.spwanLevelConfig.defaultLevel;
        foreach (var info in spwanLevelConfig.levelConfig)
        {
            if (GlobalInfoManager.Instance.CurrentSceneAssets == info.sceneName)
            {
                level = info.level;
                break;
            }
        }
        // Int Random.Range excludes the upper bound and one is added, so a range of (2, 5) gives
        // levels 3 to 5.
        robot.InitEnemyLevel(Random.Range((int)level.x, (int)level.y) + 1);
    }

    /// <summary>
    /// 生成不重复的随机点
    /// </summary>
    /// <returns></returns>
    private int GetRandomIndex()
    {
        // Swapping the pick to endIndex and shrinking the range means each call gets a point not
        // used before; with 4 points the first call draws from 0 to 3, the next from 0 to 2.
        var index = Random.Range(0, endIndex + 1);
        var startTran = createPositions[index];
        createPositions[index] = createPositions[endIndex];
        createPositions[endIndex] = startTran;
        this.createPosition = startTran;
        endIndex--;
        return index;
    }


    /// <summary>
    /// 获取随机称号
    /// </summary>
    private string GetRandomHeadLabelName()
    {
        var headLabelDataDictionary = GameDataSet.Instance.headLabelDataDictionary;

        if (headLabelDataDictionary.Count == 0)
        {
            return null;
        }

        // Random.Range(0, 9) yields 0 to 8, so 3 of 9 rolls, one third, give no head label.
        if (Random.Range(0, 9) < 3)
        {
            return null;
        }

        // Drawn before the list is built, but the list has one entry per dictionary item, so the
        // index is in range.
        var randomIndex = Random.Range(0, headLabelDataDictionary.Count);

        List<string> modelNames = new List<string>();

        foreach(var item in headLabelDataDictionary)
        {
            modelNames.Add(item.Value.ModelName);
        }

        return modelNames[randomIndex];
    }


    private string GetRandomName()
    {
        if (nameDataList == null || nameDataList.Count == 0)
        {
            // Used once the name pool is exhausted.
            return "Debug Name";
        }

        int random = Random.Range(0, nameDataList.Count);

        var name = nameDataList[random];

        nameDataList.RemoveAt(random);

        return name;
    }

    /// <summary>
    /// 随机头像 官方/非官方头像
    /// </summary>
    private string GetRandomHeadIcon(int index)
    {
        var currentVirtualList = VirtualHeadController.Instance.randomVirtualList;
        if (currentVirtualList == null)
        {
            return null;
        }

        if(index > currentVirtualList.Count - 1)
        {
            return null;
        }

        return currentVirtualList[index].iconName;
    }

    /// <summary>
    /// 验证是不是官方头像
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool VerifyIconIsFlagHead(int index)
    {
        // Uses the same bounds checks as GetRandomHeadIcon, so an enemy's icon and flag-head flag
        // come from the same entry.
        var currentVirtualList = VirtualHeadController.Instance.randomVirtualList;
        if (currentVirtualList == null)
        {
            Debug.LogError("Check Random Head Icon");
            return false;
        }

        if (index > currentVirtualList.Count - 1)
        {
            Debug.LogError("Check Random Head Icon");
            return false;
        }

        return currentVirtualList[index].isFlagIcon;
    }

    private void setAvatar()
    {
    }
}
