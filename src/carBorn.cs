/*
 * Spawns pooled cars at the first child point and sends them along the child points as a road,
 * capping live cars at maxCount. TrySpawnItem returns false only to ask for a retry while the
 * respawn interval has not passed. FreeItem lowers the count and restarts the interval when the
 * cap had been reached.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Gravity.ColorRoad;

public class CarBorn : BaseSpawnUnit
{
    public float timeInterval;
	[FormerlySerializedAs("maxCountOfCars")]
	public int maxCount;
	[ReadOnly]
	public Transform[] bornPositions;

	private float bornTimer; 
	private int currentCount;

	public override bool TrySpawnItem(GameObject prefab, ObjectPool pool, ElementSpawnManager manager)
	{
        if (this.currentCount >= this.maxCount)
        {
            return true;
        }

		// Solo mode skips the interval; elsewhere a car waits timeInterval after bornTimer, which
		// starts at 0.
		if (LevelItemManager.Instance.LevelMode != LevelMode.Solo && Time.time - this.bornTimer < timeInterval)
		{
			return false;
		}
        
        GameObject item = pool.GetFreeObject(prefab);
        if (item == null)
        {
            return true;
        }

        item.transform.SetParent(LevelItemManager.Instance.transform);
        item.transform.position = bornPositions[0].position;
        RevivableItemInfo revivableitemInfo = item.GetComponent<RevivableItemInfo>();
        // The car starts at point 0 and heads for point 1.
        revivableitemInfo.theNextRoadPointIndex = 1;
        revivableitemInfo.roadRositions = bornPositions;
        revivableitemInfo.owner = this;
        revivableitemInfo.InitInstance();

        this.currentCount++;

        if (!BattleRoyaleRobot.InRobotRange(item.transform.position))
        {
            // FindClosestTarget skips items whose robotRequireSize exceeds a robot's level.
            revivableitemInfo.robotRequireSize = 100;
        }

        return true;
	}

	public override void FreeItem()
	{
		if (this.currentCount == this.maxCount)
		{
			this.bornTimer = Time.time;
		}
		this.currentCount--;
	}

	public override void GetPositions()
	{
		bornPositions = new Transform[transform.childCount];
        int index = 0;

        foreach (Transform item in transform)
        {
            this.bornPositions[index] = item;
            index++;
        }
    }
}
