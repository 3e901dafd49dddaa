using Gravity.ColorRoad;
using UnityEngine;

/// <summary>
/// A wandering hole that starts at startLevel; it turns every turnTime seconds, heads back when it
/// leaves the arena, and is gone once swallowed.
/// </summary>
public class Tornado : PlayerController
{
    public int startLevel = 1;
    public float turnTime = 3f;

    private Vector3 heading;
    private float turnTimer;

    protected override void InitilizeLevelInfo()
    {
        base.InitilizeLevelInfo();
        while (currentLevel < startLevel && GameDataSet.Instance.GetHoleData(currentLevel + 1, levelMode) != null)
        {
            ExpUp(holeItemData.ExpData - blackHoleCurrentExp);
        }
    }

    protected override void OnStart()
    {
        playerName = "Tornado";
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        if (!roundTimer.isStart || roundTimer.isGameOver || isDead)
            return;

        turnTimer -= Time.deltaTime;
        if (turnTimer <= 0)
        {
            heading = Random.insideUnitSphere;
            turnTimer = turnTime;
        }
        if (!BaseRobot.InRobotRange(transform.position))
        {
            heading = -transform.position;
        }
        heading.y = 0;
        heading = heading.normalized;
        transform.position += heading * moveSpeed * Time.deltaTime;
    }

    public override void ItemDie()
    {
        base.ItemDie();
        Kill();
    }
}
