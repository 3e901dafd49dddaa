/*
 * Drives a computer-controlled hole. Each frame it picks an item to chase from LevelItemManager's
 * list and steps toward it at moveSpeed inside a square of half-width Edge. It drops the target
 * when a higher-level hole is near, when the item vanishes, when it has waited at the item too
 * long, or after a five-second deadline. Chosen items are marked through lockedOwner, and the
 * closest-item target is also locked until ReleaseCloseTarget frees it. On death it revives after
 * a fixed delay, and its name and level widgets stay hidden until ChangeVisibleState shows them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Gravity.ColorRoad;

public class BaseRobot : PlayerController, IPositionMonitorTarget
{

    /// <summary>
    /// Half-width of the square area robots move in, applied to both x and z.
    /// </summary>
    public static readonly float Edge = 142f;

    /// <summary>
    /// Multiplied by holeSize to give the radius within which a higher-level hole counts as a
    /// threat.
    /// </summary>
    public float holeCloseDistance = 5f;
    public float maxWaitTime = 1f;
    private const float RespawnTime = 6;

    public UnityEngine.GameObject[] iconBg;
    public UnityEngine.GameObject[] iconStar;

    public UnityEngine.UI.Text enemyNameText;
    public PrefabInstantiateHelper headInstantiatePivort;

    private System.Collections.Generic.List<Canvas> enemyCanvasList;

    public Canvas canvas;
    private float waitTimer;

    /// <summary>
    /// Time.time deadline for the current target; setting it to 0 forces a new pick on the next
    /// update.
    /// </summary>
    protected float changeTargetTimer;

    protected Transform target;
    private bool inScreenFlag;
    protected Transform farTarget;

    protected IEatableTarget closeEatableTarget;
    /// <summary>
    /// Set by SetDirection when a step is almost zero, meaning the robot has arrived; it stops
    /// turning and starts the wait timer.
    /// </summary>
    protected bool reachTarget;
    private void InitFollowItem()
    {
        enemyNameText.text = this.playerName;
        if (headInstantiatePivort != null)
        {
            headInstantiatePivort.LoadPrefab(this.headLabelPrefabName);
        }

        
        enemyCanvasList = new System.Collections.Generic.List<UnityEngine.Canvas>();

        base.GetComponentsInChildren<UnityEngine.Canvas>(this.enemyCanvasList);

        foreach (var enemyCanvas in enemyCanvasList)
        {
            enemyCanvas.gameObject.SetActive(false);
        }
    }

    IEnumerator DelayRevive()
    {
        yield return new UnityEngine.WaitForSeconds(RespawnTime);
        this.ItemRevive();
    }


    protected void UpdateWaitTimer()
    {
        if (!reachTarget) { return; }

        waitTimer += UnityEngine.Time.deltaTime;

        // After waiting at a target longer than maxWaitTime, the item's robotRequireSize is raised
        // so the item falls out of range for this level (e.g. at level 3, size 3 becomes 4). The
        // zero deadline makes OnUpdate choose again.
        if (waitTimer > maxWaitTime)
        {
            if(this.closeEatableTarget != null)
            {
                if (this.closeEatableTarget is ItemInfo)
                {
                    ItemInfo itemInfo = this.closeEatableTarget as ItemInfo;
                    itemInfo.robotRequireSize++;
                }
            }
            reachTarget = false;
            changeTargetTimer = 0f;
        }
    }

    protected override void InitilizeLevelInfo()
    {
        currentLevel = 1;
        this.expImage.fillAmount = 0f;
        this.levelUpEffect.Stop();

        holeItemData = GameDataSet.Instance.GetHoleData(currentLevel, levelMode);

        blackHolePic.transform.localScale = holeItemData.HoleScale * UnityEngine.Vector3.one;

        // The pipe follows the hole picture at two-thirds of its scale, and the collider radius
        // tracks the level's hole scale.
        this.pipe.transform.localScale = blackHolePic.transform.localScale * 0.67f;

        holeSize = originalHoleSize * holeItemData.HoleScale;
        holeCollider.radius = holeSize;

        moveSpeed = holeItemData.MoveSpeed;
    }

    protected void SetDirection(UnityEngine.Vector3 dir)
    {
        if (reachTarget) { return; }

        // A squared length under 0.0001 means a step shorter than 0.01 units, which is taken as
        // arrival; the wait timer restarts from zero.
        if (dir.sqrMagnitude < 0.0001f)
        {
            reachTarget = true;
            waitTimer = 0;
            return;
        }

        // The direction marker faces opposite to the travel direction.
        directionFlag.transform.forward = -dir;

        transform.forward = dir;
    }

    /// <summary>
    /// With a larger hole around, heads for the furthest item; otherwise chases the closest one
    /// (the furthest if none is in its range) until it is gone, waited at or 5 seconds old.
    /// </summary>
    protected override void OnUpdate()
    {
        if (!roundTimer.isStart || roundTimer.isGameOver || isDead) { return; }

        UpdateWaitTimer();
        bool holeAround = AreHoleAround();
        // Retargets when a threat is near, the target is missing or inactive, or the deadline has
        // passed. Under threat the target stays null, so the furthest-item path runs instead.
        if (holeAround || target == null || !target.gameObject.activeInHierarchy || changeTargetTimer - Time.time < 0f)
        {
            ReleaseCloseTarget();
            target = holeAround ? null : FindClosestTarget();
            if (target != null) { changeTargetTimer = Time.time + 5f; }
        }
        if (target == null)
        {
            GoToFurthestTarget();
            return;
        }

        // Movement stays at the robot's own height, so only x and z change.
        Vector3 position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * moveSpeed);
        position.y = transform.position.y;
        SetDirection(position - transform.position);
        ClampEdge(ref position);
        transform.position = position;
    }

    protected override void OnStart()
    {
        base.OnStart();
        isPlayer = false;

        InitFollowItem();

        EnemyPositionMonitor.Instance.AddTarget(this);
    }

    protected void GoToFurthestTarget()
    {
        // On a frame with no far target, the robot only picks one and does not move.
        if (this.farTarget == null)
        {
            this.farTarget = FindFurthestTarget();
            if (this.farTarget)
            {
                this.changeTargetTimer = Time.time + 5f;
            }
        }
        else
        {
            Vector3 nextPosition = Vector3.MoveTowards(this.transform.position, this.farTarget.position, Time.deltaTime * this.moveSpeed);
            Vector3 position = this.transform.position;
            nextPosition.y = position.y;
            this.SetDirection(nextPosition - position);
            nextPosition.x = UnityEngine.Mathf.Clamp(nextPosition.x, -Edge, Edge);
            nextPosition.z = UnityEngine.Mathf.Clamp(nextPosition.z, -Edge, Edge);
            this.transform.position = nextPosition;

            // Once the deadline set at pick time passes, the far target is dropped and a fresh one
            // is picked on a later call.
            if (this.changeTargetTimer - Time.time < 0f)
            {
                this.farTarget = null;
            }
        }
    }

    /// <summary>
    /// Picks the live, unlocked, not hole-locked item furthest from the robot, among items with
    /// robotRequireSize at or below currentLevel that sit at most 2 units above the robot. It sets
    /// lockedOwner but neither calls LockTarget nor fills closeEatableTarget, so ReleaseCloseTarget
    /// leaves it alone.
    /// </summary>
    protected Transform FindFurthestTarget()
    {
        List<ItemInfo> elementContainer = LevelItemManager.Instance.elementContainer;
        ItemInfo furthestItem = null;
        float maxSqrDistance = float.MinValue;
        int count = elementContainer.Count;
        Vector3 position = this.transform.position;
        for (int i = 0; i < count; i++)
        {
            ItemInfo item = elementContainer[i];
            if (!item.isDead)
            {
                if (item.unlocked)
                {
                    if (!item.holeLocked)
                    {
                        if (item.robotRequireSize <= currentLevel)
                        {
                            Vector3 itemPosition = item.transform.position;
                            if (itemPosition.y - this.transform.position.y <= 2f)
                            {
                                float sqrMagnitude = (itemPosition - position).sqrMagnitude;
                                if (sqrMagnitude > maxSqrDistance)
                                {
                                    furthestItem = item;
                                    maxSqrDistance = sqrMagnitude;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (furthestItem != null)
        {
            furthestItem.lockedOwner = this;
            return furthestItem.transform;
        }
        return null;
    }

    /// <summary>
    /// Uses the same filters as FindFurthestTarget without the height check, plus a lower bound:
    /// robotRequireSize must be within three levels below currentLevel, e.g. sizes 3 to 6 at level
    /// 6. The scan stops at the first accepted item within 5 units (squared 25), so list order can
    /// win over true nearness; ties go to the later item.
    /// </summary>
    protected virtual Transform FindClosestTarget()
    {
        List<ItemInfo> elementContainer = LevelItemManager.Instance.elementContainer;
        ItemInfo closestItem = null;
        float minSqrDistance = float.MaxValue;
        int count = elementContainer.Count;
        Vector3 position = this.transform.position;
        for (int i = 0; i < count; i++)
        {
            ItemInfo item = elementContainer[i];
            if (!item.isDead)
            {
                if (item.unlocked)
                {
                    if (!item.holeLocked)
                    {
                        int robotRequireSize = item.robotRequireSize;
                        if (robotRequireSize <= currentLevel)
                        {
                            if (robotRequireSize >= currentLevel - 3)
                            {
                                float sqrMagnitude = (item.transform.position - position).sqrMagnitude;
                                if (sqrMagnitude <= minSqrDistance)
                                {
                                    closestItem = item;
                                    minSqrDistance = sqrMagnitude;
                                    if (sqrMagnitude < 25f)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        if (closestItem != null)
        {
            // Remembered and locked so that ReleaseCloseTarget can unlock it at the next retarget.
            this.closeEatableTarget = closestItem;
            this.closeEatableTarget.LockTarget(true);
            closestItem.lockedOwner = this;
            return closestItem.transform;
        }
        return null;
    }

    protected virtual void ReleaseCloseTarget()
    {
        // Arrival is reset even when there is no target to unlock.
        this.reachTarget = false;
        if (this.closeEatableTarget == null)
        {
            return;
        }
        this.closeEatableTarget.LockTarget(false);
        this.closeEatableTarget = null;
    }

    protected bool AreHoleAround()
    {
        List<PlayerController> holesContainer = LevelItemManager.Instance.holesContainer;
        PlayerController closestThreat = null;
        float closestSqrDistance = float.MaxValue;
        // The squared threat radius is (holeCloseDistance * holeSize) squared; e.g. 5 and 2 give
        // radius 10, compared against 100.
        float threatSqrRadius = this.holeCloseDistance * this.holeCloseDistance * this.holeSize * this.holeSize;
        foreach (PlayerController hole in holesContainer)
        {
            if (!(hole == null))
            {
                if (!(hole == this))
                {
                    // Only higher-level holes count as threats; null entries and this robot are
                    // skipped.
                    if (hole.GetItemLevel() > this.currentLevel)
                    {
                        float sqrMagnitude = (hole.transform.position - this.transform.position).sqrMagnitude;
                        if (sqrMagnitude <= threatSqrRadius)
                        {
                            if (sqrMagnitude <= closestSqrDistance)
                            {
                                closestThreat = hole;
                                closestSqrDistance = sqrMagnitude;
                            }
                        }
                    }
                }
            }
        }
        // Only whether a threat exists is returned; the closest one found is not used further.
        return closestThreat != null;


    }

    /// <summary>
    /// Checks the four bounds in order and corrects only the first one exceeded, returning true in
    /// that case; e.g. x 150 with z -150 becomes x 142 with z unchanged.
    /// </summary>
    protected bool ClampEdge(ref UnityEngine.Vector3 position)
    {
        if (position.x < -BaseRobot.Edge)
        {
            position.x = -BaseRobot.Edge;
            return true;
        }
        if (position.x > BaseRobot.Edge)
        {
            position.x = BaseRobot.Edge;
            return true;
        }
        if (position.z < -BaseRobot.Edge)
        {
            position.z = -BaseRobot.Edge;
            return true;
        }
        if (position.z > BaseRobot.Edge)
        {
            position.z = BaseRobot.Edge;
            return true;
        }
        return false;
    }

    public void InstantiateBlackHoleAvatar(string assetName)
    {
        // Loads the avatar prefab by name from the BlackHoles/BlackHole Resources folder and
        // places it at avatarObj's origin with unit scale.
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("BlackHoles/BlackHole/" + assetName);


        UnityEngine.GameObject avatar = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(prefab);

        avatar.transform.SetParent(this.avatarObj.transform);

        avatar.transform.localPosition = UnityEngine.Vector3.zero;

        avatar.transform.localScale = UnityEngine.Vector3.one;
        
    }


    public override void ItemDie()
    {
        base.ItemDie();
        // Revival waits RespawnTime seconds of scaled game time through WaitForSeconds.
        base.StartCoroutine(this.DelayRevive());
    }

    public void ForceCancelTaget(UnityEngine.Transform current)
    {
        // The transform is compared with both targets, and only the first match is cleared.
        if (current == this.target)
        {
            this.target = null;
        }
        else if (current == this.farTarget)
        {
            this.farTarget = null;
        }
    }

    public static bool InRobotRange(UnityEngine.Vector3 position)
    {
        // Uses strict comparisons, so a point exactly on Edge counts as out of range even though
        // ClampEdge places positions there.
        return position.x < Edge && position.x > -Edge
            && position.z > -Edge && position.z < Edge;
    }

    public void ChangeVisibleState(bool visible)
    {
        // Canvases are toggled only when visibility actually changes.
        if (this.inScreenFlag != visible)
        {
            this.inScreenFlag = visible;
            foreach (var enemyCanvas in enemyCanvasList)
            {
                enemyCanvas.gameObject.SetActive(visible);
            }
        }
    }

    public void InitEnemyLevel(int level)
    {
        // Level is 1-based: the background index counts full rows of stars and the star index is
        // the remainder; e.g. with 3 stars, level 5 gives background 1 and star 1. Out-of-range
        // indexes fall back to 0, and icons activated earlier stay active.
        int indexX = (level - 1) / iconStar.Length;
        int indexY = (level - 1) % iconStar.Length;
        if (indexX < 0 || indexX > this.iconBg.Length - 1) { indexX = 0; }
        if (indexY < 0 || indexY > this.iconStar.Length - 1) { indexY = 0; }
        iconBg[indexX].SetActive(true);
        iconStar[indexY].SetActive(true);
    }

    public PositionMonitorTargetType MonitorType {
        get
        {
            return PositionMonitorTargetType.Enemy;
        }
    }
}
