/*
 * Drives one hole in the round. It serves both the human player's hole and, with isPlayer false,
 * the robot holes. Start hooks up the sensor events, applies any queued power-ups, sets the
 * starting level from the hole data table and registers the hole with LevelItemManager. Each
 * frame, once the game menu is ready, Update steers from joystick input, runs the death countdown
 * to revive, and refreshes the combo countdown (player) or the UI camera yaw (robot). Items are
 * pulled in through the sensor handlers and DoAdsorbe, whose callback FinishEatCallBack grants
 * experience via ExpUp. Smaller holes are swallowed in OnTriggerStay, which calls ExpUp on the
 * eater and ItemDie on the victim.
 */
using System.Collections.Generic;
using Gravity.ColorRoad;
using Ninja.Data;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour, IHole, IEatableTarget
{
    /// <summary>
    /// Seconds after the last enemy gulp during which another gulp extends the combo;
    /// UpdateComboTime shows the whole seconds left in this window.
    /// </summary>
    private static float ComboTime = 8.0f;
    /// <summary>
    /// Seconds within which being gulped again counts toward the repeated-death run in
    /// UpdateBeGulpedComboNumber.
    /// </summary>
    private static float BeGulpComboTime = 13.0f;
    /// <summary>
    /// Cap on comboNumber; it equals the length of ComboKill, so comboNumber - 1 always indexes
    /// that array.
    /// </summary>
    private static int MaxComboNumber = 6;
    /// <summary>
    /// Format strings picked by combo count at index comboNumber - 1, with {0} replaced by the
    /// experience gained.
    /// </summary>
    private static string[] ComboKill = { "吞食对手! +{0}分", "双杀对手! +{0}分", "三杀对手! +{0}分", "四杀对手! +{0}分", "五杀对手! +{0}分",  "超神杀戮! +{0}分" } ;

    public bool IsDead { get { return isDead; } }

    /// <summary>
    /// Centre point other holes measure against when deciding whether this hole lies inside their
    /// radius.
    /// </summary>
    public Vector3 TargetPosition
    {
        get
        {
            return transform.position;
        } 
    }

    /// <summary>
    /// Current collider radius: the prefab radius scaled by the level's HoleScale, kept equal to
    /// holeCollider.radius.
    /// </summary>
    public float HoleSize
    {
        get
        {
            return holeSize;
        }
    }

    /// <summary>
    /// Tags accepted by the sensor handlers and FinishEatCallBack; colliders with other tags are
    /// ignored.
    /// </summary>
    [TagAttribute]//tags used in sensor
    public string[] targetTags;

    /// <summary>
    /// Speed gained per second while input is held, up to moveSpeed.
    /// </summary>
    public float acceleration;

    // Config data
    public int defaultLayer;
    /// <summary>
    /// Layer given to an item collider once adsorption starts, so the stay handler does not start
    /// it again.
    /// </summary>
    public int targetLayer;

    /// <summary>
    /// Height the hole is put back to on revive.
    /// </summary>
    public float repairPositionY;

    public float moveSpeed;
    /// <summary>
    /// Seconds a dead hole waits before ItemRevive runs.
    /// </summary>
    public float deadTime;

    internal string headLabelPrefabName;
    internal string playerName;
    internal string headIcon;
    internal bool isFlagHead = false;

    /// <summary>
    /// True for the human-controlled hole; gates power-ups, combo display, audio, objective reports
    /// and tallies.
    /// </summary>
    internal bool isPlayer;

    public SensorController targetSensor;

    public GameObject blackHolePic;

    public GameObject currentCamera;
    public GameObject uiCamera;

    public Image expImage;

    public GameObject directionFlag;
    public ParticleSystem levelUpEffect;
    public GameObject avatarObj;

    public Transform medalPivot;

    public Animator scoreAnimator;

    public float scoreTextShowTime;

    public Transform pipe;

    /// <summary>
    /// Tallies keyed "BeEaten", "EatTornado", "EatAI" or "Item_" plus the reward exp; created in
    /// InitilizeLevelInfo.
    /// </summary>
    internal Dictionary<string, int> eatTargets;

    internal int gulpBuildingCount = 0;
    internal int gulpHumanCount = 0;
    internal int gulpCarCount = 0;
    internal int gulpEnemyCount = 0;

    // Internal variable  
    protected RoundTimer roundTimer;

    protected Collider[] colliderComponentsInThisObject;

    protected float deadTimer;

    protected MeshRenderer[] meshRender;

    protected HoleItemData holeItemData;

    /// <summary>
    /// Total experience gained, never reset on level up; bar progress is measured from
    /// levelInitExp.
    /// </summary>
    protected int blackHoleCurrentExp = 0;

    protected int currentLevel = 0;

    protected bool isDead = false;

    protected float holeSize = 0f;
    protected float originalHoleSize = 0f;
    protected SphereCollider holeCollider;
    /// <summary>
    /// Set through LockTarget; a locked or dead hole reports false from CanLock.
    /// </summary>
    protected bool holeLocked = false;

    /// <summary>
    /// ExpData of the previous level, the floor from which the experience bar fills.
    /// </summary>
    protected int levelInitExp = 0;

    protected LevelMode levelMode;

    private Vector3 direction;
    private Vector3 previousPos;

    /// <summary>
    /// Shared buffer for the wall sphere casts, so at most five hits are considered per move.
    /// </summary>
    private static RaycastHit[] translationRaycasts = new RaycastHit[5];

    private float currentSpeed;

    private int comboNumber = 0;
    internal float lastComboTime = 0;

    private string killerName;

    private AnimatorStateInfo animatorInfo;
    private float animatorTimer;
    private bool animationIsPlaying;

    private float scoreTextShowTimer;
    private bool isScoreTextShow;

    /// <summary>
    /// Starting level granted by the ScaleUp power-up; zero otherwise, so the level starts at 1.
    /// </summary>
    private int initLevel = 0;
    /// <summary>
    /// Sum of CameraUpRate over levels 1 to 3 when ScaleUp is active; used as the starting camera
    /// offset.
    /// </summary>
    private float initCameraUpRate = 0;

    /// <summary>
    /// Longest run of deaths, each within BeGulpComboTime of the one before.
    /// </summary>
    internal int beGulpedComboMaxNumber = 0;

    /// <summary>
    /// MoveSpeed of level 3 when SpeedUp is active; it is a floor on moveSpeed at every level.
    /// </summary>
    private float initSpeed = 0f;

    internal bool protectInAdsorbedState = false;

    private Transform playerCamera;
    private float lastBeBeGulpedTime;
    private int beGulpedComboNumber = 0;

    void Start()
    {
        levelMode = LevelItemManager.Instance.LevelMode;

        targetSensor.TriggerEnter += targetSensor_TriggerEnter;
        targetSensor.TriggerExit += targetSensor_TriggerExit;
        targetSensor.TriggerStay += targetSensor_TriggerStay;

        holeCollider = GetComponent<SphereCollider>();

        // The prefab radius becomes originalHoleSize, which every later size scales from: radius 1
        // with HoleScale 1.5 gives 1.5.
        holeSize = holeCollider.radius;

        originalHoleSize = holeSize;

        GameInput.Instance.Joysticker = GameInput.JoystickerMode.Floating;

        roundTimer = FindObjectOfType<RoundTimer>();

        colliderComponentsInThisObject = gameObject.GetComponentsInChildren<Collider>();

        isDead = false;
        deadTimer = 0;

        meshRender = GetComponentsInChildren<MeshRenderer>();

        if (scoreAnimator != null) {
            animatorInfo = scoreAnimator.GetCurrentAnimatorStateInfo(0);
        }

        animatorTimer = 0;
        animationIsPlaying = false;

        isScoreTextShow = false;
        scoreTextShowTimer = 0;

        // Must run before InitilizeLevelInfo, which reads the initLevel, initSpeed and
        // initCameraUpRate it sets.
        InitilizePowerUp();

        InitilizeLevelInfo();

        // Virtual hook; the base version registers this hole with LevelItemManager.
        OnStart();

        if (isPlayer) {
            FollowBlackHoleMenuViewModel.Instance.UpdateComboTime(0);
        }
    }

    /// <summary>
    /// Sets up the starting level, 1 or initLevel if higher, then scales the picture, collider,
    /// speed and camera from that level's hole data.
    /// </summary>
    protected virtual void InitilizeLevelInfo()
    {
        currentLevel = Mathf.Max(1, initLevel);

        expImage.fillAmount = 0;

        levelUpEffect.Stop();

        holeItemData = GameDataSet.Instance.GetHoleData(currentLevel, levelMode);

        blackHolePic.transform.localScale = holeItemData.HoleScale * Vector3.one;
        // The pipe always follows the hole picture at 0.67 of its scale; ExpUp and ItemRevive
        // repeat this.
        pipe.transform.localScale = blackHolePic.transform.localScale * 0.67f;

        holeSize = originalHoleSize * holeItemData.HoleScale;
        holeCollider.radius = holeSize;

        // initSpeed keeps the SpeedUp bonus as a floor: with a level speed of 5 and initSpeed 7,
        // moveSpeed is 7.
        moveSpeed = Mathf.Max(holeItemData.MoveSpeed, initSpeed);

        eatTargets = new Dictionary<string, int>();

        if (currentCamera != null) {
            // The camera moves up and back by the larger of the accumulated ScaleUp rate and this
            // level's own rate.
            currentCamera.transform.localPosition += new Vector3(0, 1, -1) * Mathf.Max(initCameraUpRate, holeItemData.CameraUpRate);
        }
    }

    /// <summary>
    /// Player only: reads the queued power-ups once and then clears them, so they apply to this
    /// round alone. ScaleUp sets initLevel to 3 and sums CameraUpRate over levels 1 to 3; SpeedUp
    /// takes level 3's MoveSpeed as initSpeed.
    /// </summary>
    private void InitilizePowerUp()
    {
        if (!isPlayer) {
            return;
        }

        var powerUps = PlayerPowerUpController.Instance.GetAllPowerUp();
        if (powerUps == null) {
            return;
        }

        var holeData = GameDataSet.Instance.GetHoleData(3, levelMode);
        foreach (var powerUp in powerUps) {

            switch (powerUp.Key) {
                case PowerUpType.ScaleUp:
                    initLevel = 3;
                    for (int i = 1; i < initLevel + 1; i++) {
                        HoleItemData holeUpdata = GameDataSet.Instance.GetHoleData(i, levelMode);
                        initCameraUpRate += holeUpdata.CameraUpRate;
                    }

                    break;
                case PowerUpType.SpeedUp:
                    initSpeed = holeData.MoveSpeed;
                    break;
            }
        }

        PlayerPowerUpController.Instance.ClearAllPowerUp();
    }

    protected virtual void OnStart()
    {
        LevelItemManager.Instance.RegisterHole(this);
    }

    /// <summary>
    /// Runs only between round start and game over. It times the score text and score animation,
    /// moves the hole from input, and runs the death countdown.
    /// </summary>
    protected virtual void OnUpdate()
    {
        //还没准备好，游戏没开始
        if (!roundTimer.isStart) {
            return;
        }

        //游戏结束
        if (roundTimer.isGameOver) {
            return;
        }

        if (isScoreTextShow) {
            scoreTextShowTimer += Time.deltaTime;

            // After scoreTextShowTime seconds the combo text is reset and hidden.
            if (scoreTextShowTimer >= scoreTextShowTime) {
                FollowBlackHoleMenuViewModel.Instance.ShowScoreTextInfo("0");
                FollowBlackHoleMenuViewModel.Instance.HideScoreTextInfo();

                isScoreTextShow = false;
                scoreTextShowTimer = 0;
            }
        }        

        if (animationIsPlaying) {

            animatorTimer += Time.deltaTime;

            // The ScoreUp flag raised in FinishEatCallBack is cleared after 0.2 s, so the
            // animation can trigger again.
            if (animatorTimer >= 0.2f) {
                if (scoreAnimator) {
                    scoreAnimator.SetInteger("ScoreUp", 0);
                }

                animatorTimer = 0;
                animationIsPlaying = false;
            }
        }

        // Input axes are read relative to the hole's own right and forward.
        Vector3 horizontalDirection = GameInput.Instance.GetButtonRaw(GameInput.VirtualButton.Horizontal) * transform.right;
        Vector3 verticleDirection = GameInput.Instance.GetButtonRaw(GameInput.VirtualButton.Vertical) * transform.forward;//+ z

        direction = (horizontalDirection + verticleDirection).normalized;
        // y is zeroed after normalising, so a tilted transform can leave the direction shorter
        // than unit length.
        direction.y = 0;

        if (direction.sqrMagnitude > 0) {
            directionFlag.transform.forward = -direction;

            // Speed ramps up by acceleration per second to moveSpeed: with acceleration 10 and
            // moveSpeed 5, full speed comes in half a second. Releasing input drops it straight to
            // zero.
            currentSpeed = Mathf.Min(moveSpeed, currentSpeed + acceleration * Time.deltaTime);

            UpdateMotion(direction);
        } else {
            currentSpeed = 0;
        }

        //死亡
        if (!isDead) {
            return;
        }

        // Whole seconds left, each value truncated on its own: deadTime 5 and deadTimer 1.7 show
        // 4.
        GameMenuViewModel.Instance.UpdateDeathTime((int)deadTime - (int)deadTimer);

        deadTimer += Time.deltaTime;
        // Movement above still runs while dead; only this timer decides revival.
        if (deadTimer >= deadTime) {
            GameMenuViewModel.Instance.HideDeathMenu();

            //item儿复活
            ItemRevive();

            deadTimer = 0;
        }
    }

    /// <summary>
    /// Skips all per-frame work until the game menu reports ready; OnTriggerStay sets IsReady false
    /// when a battle royale round ends, which stops this again.
    /// </summary>
    void Update()
    {
        if (!GameMenuViewModel.Instance.IsReady) {
            return;
        }

        OnUpdate();

        UpdateEnemyInfo();

        UpdateComboTime();
    }

    /// <summary>
    /// Shows whole seconds left in the combo window: 3.2 s after a gulp, ceil(8 - 3.2) = 5; after 8
    /// s it shows 0.
    /// </summary>
    void UpdateComboTime()
    {
        if (!isPlayer) {
            return;
        }

        float time = Time.time - lastComboTime;
        if (time > ComboTime) {
            FollowBlackHoleMenuViewModel.Instance.UpdateComboTime(0);
        } else {
            FollowBlackHoleMenuViewModel.Instance.UpdateComboTime((int)Mathf.Ceil(ComboTime - time));
        }
    }

    /// <summary>
    /// Robot holes turn their UI camera to the yaw of the player's UI camera, keeping their own
    /// pitch and roll. The player's camera transform is looked up once and cached.
    /// </summary>
    void UpdateEnemyInfo()
    {
        if (isPlayer) {
            return;
        }

        if (uiCamera == null) {
            return;
        }

        if (playerCamera == null && ScoreViewModel.Instance.player != null) {
            playerCamera = ScoreViewModel.Instance.player.uiCamera.transform;
        }

        if (playerCamera == null) {
            return;
        }

        Vector3 rotation = uiCamera.transform.rotation.eulerAngles;
        rotation.y = playerCamera.rotation.eulerAngles.y;
        uiCamera.transform.rotation = Quaternion.Euler(rotation);
    }

    /// <summary>
    /// Sphere-casts along the move for walls and slides the step along each hit surface by removing
    /// the part into its normal, then moves by the step times currentSpeed.
    /// </summary>
    protected virtual void UpdateMotion(Vector3 direction)
    {
        // Collide detectoin
        Vector3 translation = direction * Time.deltaTime;
        
        ///其他障碍物
        var scale = transform.localScale;
        // Cast radius is 40% of the x scale.
        float scaleRadius = scale.x * 0.4f;
        // Cast distance is the distance moved this frame, deltaTime times currentSpeed.
        int hitCount = Physics.SphereCastNonAlloc(transform.position, scaleRadius, direction, translationRaycasts, translation.magnitude * currentSpeed, LayerMask.GetMask("Wall"));
        if (hitCount > 0) {
            for (int i = 0; i < hitCount; ++i) {
                RaycastHit hitInfo = translationRaycasts[i];
                // Projections apply one after another, so with several hits the step ends in the
                // plane of the last normal processed.
                translation = Vector3.ProjectOnPlane(translation, hitInfo.normal);
            }
        }
        transform.position += translation * currentSpeed;

        ///建筑物
        // no obstacle when 0 hit;
        if (!(translation.sqrMagnitude > 0) || translation.sqrMagnitude >= float.Epsilon
            || Physics.Raycast(transform.position, direction, scaleRadius, LayerMask.GetMask("Wall"))) {
            return;
        }       

        transform.position += translation * Time.deltaTime * currentSpeed;
    }    

    public void SetKillerName(string name)
    {
        killerName = name;
    }

    /// <summary>
    /// Experience another hole gains for swallowing this one, taken from the current level's data.
    /// </summary>
    public int GetRewardExp()
    {
        return holeItemData.RewardExp;
    }

    /// <summary>
    /// The player's reported level includes initLevel; the two agree after InitilizeLevelInfo,
    /// since currentLevel starts at max(1, initLevel).
    /// </summary>
    public int GetItemLevel()
    {
        if (isPlayer) {
            return Mathf.Max(currentLevel, initLevel);
        }

        return currentLevel;
    }  

    public void LockTarget(bool locked)
    {
        holeLocked = locked;
    }

    public bool CanLock()
    {
        return !isDead && !holeLocked;
    }

    /// <summary>
    /// Adds experience and levels up at most once per call. When total exp reaches the current
    /// level's ExpData, the hole takes the next level's scale, radius, speed and camera offset.
    /// </summary>
    public virtual void ExpUp(int exp)
    {
        int levelBefore = this.currentLevel;
        int nextLevel = this.currentLevel + 1;

        // No next level's data means the cap is reached, and the experience is not added.
        HoleItemData nextHoleData = GameDataSet.Instance.GetHoleData(nextLevel, levelMode);

        if (nextHoleData == null) {
            return;
        }

        if (levelUpEffect != null && levelUpEffect.isPlaying) {
            levelUpEffect.Stop();
        }

        blackHoleCurrentExp += exp;
        if (blackHoleCurrentExp >= holeItemData.ExpData) {
            // level up
            this.currentLevel++;            

            levelUpEffect.Play();

            blackHolePic.transform.localScale = Vector3.one * nextHoleData.HoleScale;
            pipe.transform.localScale = blackHolePic.transform.localScale * 0.67f;

            holeSize = originalHoleSize * nextHoleData.HoleScale;
            holeCollider.radius = holeSize;

            moveSpeed = Mathf.Max(nextHoleData.MoveSpeed, initSpeed);

            if (currentCamera != null) {
                // With ScaleUp, the camera already holds the offsets for levels 1 to 3, so it is
                // only raised above level 3.
                if (initCameraUpRate == 0 || this.currentLevel > 3) {
                    currentCamera.transform.localPosition += new Vector3(0, 1, -1) * nextHoleData.CameraUpRate;
                }
            }

            // The old threshold becomes the bar's floor before holeItemData moves to the new
            // level.
            levelInitExp = holeItemData.ExpData;
            holeItemData = nextHoleData;

            if (isPlayer) {
                GameAudioManager.Instance.PlaySingleAudio("Upgrade");
            }
        }

        // From level 10 the bar is shown full.
        if (this.currentLevel == 10) {
            if (isPlayer && levelBefore != this.currentLevel) {
                // The objective is reported only on the call that takes the player's hole to level
                // 10, not on later gains nor for a robot's.
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeMaxLevel, 1);
            }

            expImage.fillAmount = 1;
            return;
        }

        // The bar fills from the previous threshold: with levelInitExp 100, ExpData 250 and total
        // 175, it shows 75 / 150 = 0.5.
        var exps = blackHoleCurrentExp - levelInitExp;
        var allExps = holeItemData.ExpData - levelInitExp;
        expImage.fillAmount = (float)exps / (float)allExps;

        return;
    }

    /// <summary>
    /// Disables every collider on the hole and its children and hides the picture, so the hole
    /// neither eats nor is eaten until ItemRevive. OnUpdate then counts deadTimer up to deadTime.
    /// The lock is released and the player's repeat-death count is updated.
    /// </summary>
    public virtual void ItemDie()
    {
        for (int i = 0; i < colliderComponentsInThisObject.Length; ++i) {
            colliderComponentsInThisObject[i].enabled = false;
        }
        blackHolePic.transform.localScale = Vector3.zero;

        isDead = true;
        deadTimer = 0;

        holeLocked = false;

        if (uiCamera != null) {
            if (uiCamera.activeInHierarchy) {
                uiCamera.SetActive(false);
            }
        }

        if (isPlayer) {
            UpdateBeGulpedComboNumber();
        }
    }

    /// <summary>
    /// Reverses ItemDie: re-enables colliders, restores scale, radius and speed from the current
    /// level's data, and resets the height to repairPositionY. Level and experience are kept.
    /// </summary>
    public void ItemRevive()
    {
        //物体复活
        for (int i = 0; i < colliderComponentsInThisObject.Length; ++i) {
            colliderComponentsInThisObject[i].enabled = true;
        }
        blackHolePic.transform.localScale = holeItemData.HoleScale * Vector3.one;
        pipe.transform.localScale = blackHolePic.transform.localScale * 0.67f;

        transform.position = new Vector3(transform.position.x, repairPositionY, transform.position.z);

        isDead = false;
        deadTimer = 0;

        holeSize = originalHoleSize * holeItemData.HoleScale;
        holeCollider.radius = holeSize;

        moveSpeed = Mathf.Max(holeItemData.MoveSpeed, initSpeed);

        if (uiCamera != null) {
            if (!uiCamera.activeInHierarchy) {
                uiCamera.SetActive(true);
            }
        }
    }

    public void UpdateExpImage()
    {
        
    }

    public void InstantiateBlackHoleAvatar(AvatarData playerData)
    {
        // Loads the avatar prefab by its asset name from Resources and places it under the avatar
        // object with zero local position and unit scale.
        GameObject prefab = Resources.Load<GameObject>("BlackHoles/BlackHole/" + playerData.InGameAssetName);
        GameObject avatar = Instantiate(prefab);

        avatar.transform.SetParent(avatarObj.transform);

        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Unregisters from LevelItemManager, then destroys the whole hole object.
    /// </summary>
    public virtual void Kill()
    {
        LevelItemManager.Instance.UnregisterHole(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Parents the medal at medalPivot and resets its local offset, rotation and scale, so it sits
    /// exactly on the pivot.
    /// </summary>
    public void AttachMedal(GameObject medal)
    {
        medal.transform.SetParent(medalPivot);

        medal.transform.localPosition = Vector3.zero;
        medal.transform.localRotation = Quaternion.identity;
        medal.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Hole-versus-hole swallowing, checked while another hole overlaps: the other must be of
    /// strictly lower level and lie wholly inside this one.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        //进入许吞食的阶段
        if (!other.CompareTag("Player") && !other.CompareTag("Enemy")) {
            return;
        }

        var target = other.GetComponent<PlayerController>();

        var ownLevel = currentLevel;
        if (isPlayer) {
            ownLevel = Mathf.Max(currentLevel, initLevel);
        }

        if (target.GetItemLevel() >= ownLevel) {
            return;
        }

        // Containment test: the other's centre must lie within holeSize minus its own size. With
        // sizes 3 and 1, centres up to 2 apart qualify.
        float radius = holeSize - target.HoleSize;

        float sqrDistance = (target.TargetPosition - transform.position).sqrMagnitude;
        if (sqrDistance > radius * radius) {
            return;
        }

        // The victim's ItemDie disables its colliders, so this trigger stops firing for it until
        // it revives.
        var expInWorld = target.GetRewardExp();
        //尝试吃掉它，+exp
        ExpUp(expInWorld);
        //念咒之后，再把它杀死
        target.ItemDie();

        //是否是玩家在吃
        if (target.isPlayer) {
            // The victim player counts how many times it was eaten under BeEaten.
            var victimEatTargets = target.eatTargets;
            string key = "BeEaten";
            if (victimEatTargets.ContainsKey(key)) {
                victimEatTargets[key] = victimEatTargets[key] + 1;
            } else {
                victimEatTargets.Add(key, 1);
            }

            // Solo shows the death menu naming this eater. Battle royale ends the victim's round
            // at once, showing statistics and stopping Update through IsReady.
            if (levelMode == LevelMode.Solo) {
                GameMenuViewModel.Instance.ShowDeathMenuAction(playerName); 

            } else if (levelMode == LevelMode.BattleRoyale) {
                target.uiCamera.SetActive(false);

                GameMenuViewModel.Instance.IsReady = false;
                BattleRoyaleViewModel.Instance.OnEnterRoyaleStatistic(string.Format("被<color=red>{0}</color>吞食ToT!", playerName), 0);

                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeBeGulped, 1);
            }

            Handheld.Vibrate();
        }

        //显示图标
        if (levelMode != LevelMode.Solo) {
            // In battle royale, when one hole remains registered, the eater's round ends with
            // statistics; otherwise a kill banner shows both heads.
            if (levelMode == LevelMode.BattleRoyale && LevelItemManager.Instance.holesContainer.Count == 1) {
                uiCamera.SetActive(false);
                GameMenuViewModel.Instance.IsReady = false;
                BattleRoyaleViewModel.Instance.OnEnterRoyaleStatistic(BattleRoyaleViewModel.GetRandomTopHint(), 0);

            } else {
                BattleRoyaleViewModel.Instance.ShowKillHeadInfo(headIcon, target.headIcon, isFlagHead, target.isFlagHead, this is Tornado, target is Tornado);

            }
        }

        //只有玩家吞噬的时候下面的逻辑才会执行
        if (!isPlayer) {
            return;
        }

        if (levelMode == LevelMode.BattleRoyale) {
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeGulpEnemy, 1);
        }

        //刷新得分
        FollowBlackHoleMenuViewModel.Instance.SetScoreText(expInWorld.ToString());
        //连杀统计   
        UpdateCurrentComboNumber();
        // UpdateCurrentComboNumber keeps comboNumber within 1 to 6, so this index is in range.
        string comboKild = string.Format(ComboKill[comboNumber - 1], expInWorld.ToString());
        FollowBlackHoleMenuViewModel.Instance.ShowScoreTextInfo(comboKild);
        isScoreTextShow = true;

        //排行榜数据更新
        ScoreViewModel.Instance.UpdateBalckHoleInfo(playerName, expInWorld, currentLevel);

        //新增废墟统计
        GameMenuViewModel.Instance.AddEatCount();
        gulpEnemyCount++;

        //音效
        GameAudioManager.Instance.PlaySingleAudio("MonsterBorn1");

        Handheld.Vibrate();

        // The player's tally depends on the victim's kind: Tornado or another AI.
        string eatKey = target is Tornado ? "EatTornado" : "EatAI";
        if (eatTargets.ContainsKey(eatKey)) {
            eatTargets[eatKey] = eatTargets[eatKey] + 1;
        } else {
            eatTargets.Add(eatKey, 1);
        }
    }

    /// <summary>
    /// Called by DoAdsorbe when an item finishes being pulled in. It rechecks the tag and level,
    /// grants the item's exp, updates the leaderboard and kills the item. For the player it also
    /// records tallies and Solo objectives.
    /// </summary>
    void FinishEatCallBack(GameObject obj)
    {
        if (obj == null) {
            return;
        }

        if (!Tag.CheckTag(obj, targetTags)) {
            return;
        }

        // Raises the ScoreUp flag that OnUpdate clears after 0.2 s.
        if (scoreAnimator) {
            scoreAnimator.SetInteger("ScoreUp", 1);
        }
        animationIsPlaying = true;        

        if (obj.CompareTag("Item")) {
            IItemsDataInfo target = obj.GetComponentInParent<IItemsDataInfo>();

            if (target == null) {
                Debug.LogError("Invalid hierarchy design , collider must set as the child of itemInfo script");
            }

            var ownLevel = currentLevel;
            if (isPlayer) {
                ownLevel = Mathf.Max(currentLevel, initLevel);
            }

            //尝试吃物品
            if (target.GetItemLevel() > ownLevel) {
                return;
            }

            if (isPlayer) {
                // 1.3.1 play sound when eat
                GameAudioManager.Instance.PlaySingleAudio("MonsterBorn1");
            }

            var expInWorld = target.GetRewardExp();
            ExpUp(expInWorld);

            if (isPlayer) {
                //计分统计
                FollowBlackHoleMenuViewModel.Instance.SetScoreText(expInWorld.ToString());
            }

            //排行榜刷新
            ScoreViewModel.Instance.UpdateBalckHoleInfo(playerName,expInWorld, ownLevel);

            // kill when finish eat 
            target.Kill();

            if (isPlayer) {
                // Item tallies are keyed by reward exp, so items with the same reward share one
                // count.
                string key = "Item_" + expInWorld;
                if (eatTargets.ContainsKey(key)) {
                    eatTargets[key] = eatTargets[key] + 1;
                } else {
                    eatTargets.Add(key, 1);
                }

                // Objectives are reported only in Solo; the local counters below count in every
                // mode.
                if (levelMode == LevelMode.Solo) {
                    switch (target.ItemType) {
                        case EatableType.Building:
                            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeGulpBuilding, 1);
                            break;
                        case EatableType.Car:
                            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeGulpCar, 1);
                            break;
                        case EatableType.Human:
                            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeGulpHuman, 1);
                            break;
                    }
                }
                

                switch (target.ItemType) {
                    case EatableType.Building:
                        gulpBuildingCount++;
                        break;

                    case EatableType.Car:
                        gulpCarCount++;
                        break;

                    case EatableType.Human:
                        gulpHumanCount++;
                        break;
                }
            }

        } else {
            // 1.4 enemy hole
        }
    }

    /// <summary>
    /// Retries adsorption for items still inside the sensor. Once DoAdsorbe accepts, the collider
    /// moves to targetLayer, and this handler skips it from then on.
    /// </summary>
    void targetSensor_TriggerStay(Collider obj)
    {
        if (roundTimer.isGameOver || !roundTimer.isStart) {
            return;
        }

        if (!Tag.CheckTag(obj, targetTags)) {
            return;
        }

        //死亡时吸收物体将不会有反应
        if (isDead) {
            return;
        }

        if (obj.CompareTag("Item")) {
            if (obj.gameObject.layer == targetLayer) {
                return;
            }

            var target = obj.GetComponentInParent<ItemInfo>();
            if (target == null) {
                Debug.LogError("Invalid hierarchy design , collider must set as the child of itemInfo script");
                return;
            }

            var ownLevel = currentLevel;
            if (isPlayer) {
                ownLevel = Mathf.Max(currentLevel, initLevel);
            }

            // Items whose adsorbedItem is null are never pulled in.
            if (target.adsorbedItem == null) {
                return;
            }

            if (!target.adsorbedItem.DoAdsorbe(this, FinishEatCallBack)) {
                return;
            }

            obj.gameObject.layer = targetLayer;
        }
    }

    /// <summary>
    /// First adsorption attempt when an item enters the sensor. For the player, a locked item also
    /// raises a toast, but DoAdsorbe is still tried and decides.
    /// </summary>
    void targetSensor_TriggerEnter(Collider obj)
    {
        if (roundTimer.isGameOver || !roundTimer.isStart) {
            return;
        }

        if (!Tag.CheckTag(obj, targetTags)) {
            return;
        }

        if (isDead) {
            return;
        }

        if (!Tag.CheckTag(obj, targetTags)) {
            return;
        }

        if (obj.CompareTag("Item")) {
            var target = obj.GetComponentInParent<ItemInfo>();
            if (target == null) {
                Debug.LogError("Invalid hierarchy design , collider must set as the child of itemInfo script");
                return;
            }

            var ownLevel = currentLevel;
            if (isPlayer) {
                ownLevel = Mathf.Max(currentLevel, initLevel);
            }

            if (isPlayer) {
                if (!target.unlocked) {
                    ToastViewModel.Instance.ShowText("解锁后才能吞食", true);
                }
            }

            //尝试创建一个吸附
            if (target.adsorbedItem == null) {
                return;
            }
            if (!target.adsorbedItem.DoAdsorbe(this, FinishEatCallBack)) {
                return;
            }

            //当被吸附之后，属于自己的层
            obj.gameObject.layer = targetLayer;
        } else {
            // hit enemy
        }
    }

    void targetSensor_TriggerExit(Collider obj)
    {
    }

    /// <summary>
    /// Counts enemy gulps within ComboTime of each other. A gap over 8 s restarts at 1; otherwise
    /// the count increments, capped at 6. Gulps at 10, 15 and 30 s give 1, 2, 1. Reaching exactly 5
    /// reports the five-combo objective, and every call reports the current count for the mode.
    /// </summary>
    private void UpdateCurrentComboNumber()
    {
        if (Time.time - lastComboTime > ComboTime) {
            comboNumber = 1;
        } else {
            comboNumber++;
        }

        comboNumber = comboNumber > MaxComboNumber ? MaxComboNumber : comboNumber;

        lastComboTime = Time.time;

        if (comboNumber == 5) {
            if (levelMode == LevelMode.Solo) {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeFiveCombo, 1);
            } else if (levelMode == LevelMode.BattleRoyale) {
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeFiveCombo, 1);
            }
        }

        if (levelMode == LevelMode.Solo) {
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ClassicModeCombo, comboNumber);
        } else if (levelMode == LevelMode.BattleRoyale) {
            ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.BattleModeCombo, comboNumber);
        }
    }

    /// <summary>
    /// Same scheme for deaths with a 13 s window, keeping the longest run in
    /// beGulpedComboMaxNumber. Deaths at 20, 30 and 50 s give 1, 2, 1, with a maximum of 2.
    /// </summary>
    private void UpdateBeGulpedComboNumber()
    {
        if (Time.time - lastBeBeGulpedTime > BeGulpComboTime) {
            beGulpedComboNumber = 1;
        } else {
            beGulpedComboNumber++;
        }

        if (beGulpedComboNumber > beGulpedComboMaxNumber) {
            beGulpedComboMaxNumber = beGulpedComboNumber;
        }
        

        lastBeBeGulpedTime = Time.time;
    }

}
