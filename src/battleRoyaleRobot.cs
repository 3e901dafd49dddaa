/*
 * Drives an enemy hole through a per-frame state machine: chase a smaller hole, else chase an
 * eatable item, else pick a new goal. Hole hunting is gated by attackTimer and scaled by the view
 * model's attack weight, so later in the round robots search farther and favour the player. The
 * static nbTargetPlayer counts robots hunting the player; the update paths that drop a player
 * target decrement it, and FindClosestHole stops preferring the player once two robots are on it.
 * Item targets are locked in FindClosestTarget and released through ReleaseCloseTarget when
 * dropped.
 */
using System;
using UnityEngine;
using Gravity.ColorRoad;

public class BattleRoyaleRobot : BaseRobot
{
    /// <summary>
    /// Chance, from 0 to 1, of choosing the closest item rather than the furthest when picking a
    /// new item target.
    /// </summary>
    [Range(0.0f, 1.0f)]
	public float closeTargetWeight = 1.0f;
	/// <summary>
	/// Shared by all robots, reset by BattleRoyaleViewModel.Awake and read by FindClosestHole.
	/// </summary>
	public static int nbTargetPlayer;
	private bool firstTarget = true;//敌人出生时，第一次搜寻对象的概率是1

	/// <summary>
	/// Min and max seconds an item target is kept before a new pick.
	/// </summary>
	public Vector2 targetLockRange;
	/// <summary>
	/// Min and max seconds between scheduling a hole search and running it.
	/// </summary>
	public Vector2 attackLockRange;
	/// <summary>
	/// Min and max seconds a non-player hole target is kept.
	/// </summary>
	public Vector2 changeTargetRange;
	public Vector2 minDistance;
	public Vector2 maxDistance;

	/// <summary>
	/// 0 means no search is scheduled; otherwise it holds the Time.time at which SetTargetHole will
	/// search for a hole.
	/// </summary>
	private float attackTimer;

	private PlayerController targetHole;

	protected override void OnUpdate()
	{
		UpdateWaitTimer();

		//如果死了
		if (isDead)
		{
			//如果目标是洞，减少中心点目标数量
			if (targetHole != null && targetHole.isPlayer)
			{
				BattleRoyaleRobot.nbTargetPlayer--;
			}
			//目标洞为空
			targetHole = null;
		}

		//如果有目标洞
		if (targetHole != null)
		{
			target = null;

			//假如目标洞已经被吃完或者目标洞大小已经大于自身，那么清空目标洞
			if (targetHole.IsDead || targetHole.HoleSize >= holeSize)
			{
				if (targetHole.isPlayer)
				{
					BattleRoyaleRobot.nbTargetPlayer--;
				}
				targetHole = null;
			}
			//假如目标洞还在，就向目标洞移动
			else
			{
				//移动到目标洞
				Vector3 targetPos = Vector3.MoveTowards(transform.position, targetHole.transform.position, Time.deltaTime * moveSpeed);
				// Only x and z follow the target; the robot keeps its own height.
				targetPos.y = transform.position.y;
				SetDirection(targetPos - transform.position);

				///假如不位于开发范围内，切换目标洞为空
				if (ClampEdge(ref targetPos) || (changeTargetTimer - Time.time) < 0f || transform.position == targetHole.transform.position)
				{
					//目标洞减少
					if (targetHole.isPlayer)
					{
						BattleRoyaleRobot.nbTargetPlayer--;
					}
					//目标洞是空
					targetHole = null;
					reachTarget = false;
				}
				//移动
				transform.position = targetPos;
			}
		}
		//没有目标洞
		else if (target != null)
		{
			Vector3 targetPos = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * moveSpeed);
			targetPos.y = transform.position.y;
			SetDirection(targetPos - transform.position);

			if (ClampEdge(ref targetPos) || (changeTargetTimer - Time.time) < 0f || transform.position == target.position || !target.gameObject.activeInHierarchy)
			{
				ReleaseCloseTarget();

				target = null;
			}

			transform.position = targetPos;
		}
		else
		{
			// Runs on each frame with no target, but finds a hole only when attackTimer has
			// expired; otherwise targetHole stays null and the robot picks an item.
			SetTargetHole();

			//找到目标洞
			if (targetHole != null)
			{
				target = null;
				return;
			}

			if (firstTarget || UnityEngine.Random.Range(0f, 1f) < closeTargetWeight)
			{
				target = FindClosestTarget();
			}
			else
			{
				target = FindFurthestTarget();
			}
			firstTarget = false;
			if (target != null)
			{
				// A null target sets no timer, so the next frame searches again.
				changeTargetTimer = Time.time + UnityEngine.Random.Range(targetLockRange.x, targetLockRange.y);
			}
		}
	}


    //寻找最近对象
    protected override Transform FindClosestTarget()
	{
		var container = LevelItemManager.Instance.elementContainer;
		ItemInfo closest = null;
		float closestDistance = float.MaxValue;

		// Distances are squared. An item closer than 25 (5 units) ends the scan early, so the
		// result is the nearest item seen so far, not always the nearest overall; equal distances
		// replace the earlier item.
		for (int i = 0, count = container.Count; i < count; i++)
		{
			ItemInfo item = container[i];

			//如果这个目标已经死去
			if (item.isDead)
				continue;

			if (!item.unlocked || item.holeLocked)
				continue;

			//如果这个目标大于敌人
			if (item.robotRequireSize > currentLevel)
				continue;

			if (!item.gameObject.activeInHierarchy)
				continue;

			float distance = (item.transform.position - this.transform.position).sqrMagnitude;

			if (distance > closestDistance)
				continue;

			closest = item;
			closestDistance = distance;

			if (distance < 25f)
				break;
		}

		if (closest != null)
		{
			closeEatableTarget = closest;
			closeEatableTarget.LockTarget(true);
			closest.lockedOwner = this;
		}

		return closest != null ? closest.transform : null;
	}

	//确定目标洞
	private void SetTargetHole()
	{
		if (targetHole != null && targetHole.isPlayer)
		{
			BattleRoyaleRobot.nbTargetPlayer--;
		}

		//释放目标洞
		targetHole = null;

		//攻击优先级，随着时间的推移，攻击玩家的优先级越来越高
		float weight = BattleRoyaleViewModel.Instance.GetCurrentAttackWeight();

		// The first call only schedules a search attackLockRange seconds ahead; a call after that
		// time resets the timer to 0 and searches, so scheduling and searching alternate.
		if(attackTimer == 0)
		{
			attackTimer = Time.time + UnityEngine.Random.Range(attackLockRange.x, attackLockRange.y);
		}
		else
		{
			if (attackTimer - Time.time < 0f)
			{
				attackTimer = 0;

				// Squared search radius grows with the weight: at 0 it is drawn from 200 to 500,
				// about 14 to 22 units; at 0.5 from 10100 to 2500250.
				float minSqrDistance = Mathf.Lerp(200, 20000f, weight);
				float maxSqrDistance = Mathf.Lerp(500f, 5000000f, weight);

				//查找最近的洞
				targetHole = FindClosestHole(UnityEngine.Random.Range(0f, 1f) < weight, UnityEngine.Random.Range(minSqrDistance, maxSqrDistance));

				//如果目标洞是player
				if (targetHole != null && targetHole.isPlayer)
				{
					BattleRoyaleRobot.nbTargetPlayer++;
					// A player target is held for 5 s at weight 0, up to 30 s at weight 1.
					changeTargetTimer = Time.time + Mathf.Lerp(5, 30, weight);
				}
				else
				{
					changeTargetTimer = Time.time + UnityEngine.Random.Range(changeTargetRange.x, changeTargetRange.y);
				}
			}
		}
	}
	
	//寻找最近目标洞
	private PlayerController FindClosestHole(bool targetPlayersPriorty = false, float distanceMax = 0f)
	{
		var container = LevelItemManager.Instance.holesContainer;

		// Priority is turned off, but the player can still be picked as the nearest hole.
		if(BattleRoyaleRobot.nbTargetPlayer >= 2)
		{
			targetPlayersPriorty = false;
		}

		PlayerController closest = null;
		float closestDistance = float.MaxValue;

		foreach(PlayerController item in container)
		{
			//去掉空物体
			if (item == null)
				continue;

			//去掉自己
			if (item == this)
				continue;

			//比现在的洞大就忽略
			if(item.HoleSize >= this.holeSize)
			{
				continue;
			}

			//如果其身亡了，忽略
			if (item.IsDead)
				continue;

			var distance = (item.transform.position - this.transform.position).sqrMagnitude;

			//如果找到的目标超过触发中心点追击距离
			if(distance > distanceMax)
			{
				continue;
			}

			//如果找到的目标比上一个目标近
			if (distance >= closestDistance)
				continue;

			closestDistance = distance;
			closest = item;

			// With priority on, the scan stops at the first player hole nearer than anything
			// before it, even if a nearer hole comes later in the list.
			if (targetPlayersPriorty && item.isPlayer)
				break;
		}

		return closest;
	}

	public override void ItemDie() {
		LevelItemManager.Instance.UnregisterHole(this);
		EnemyPositionMonitor.Instance.RemoveTarget(this);
		Destroy(this.gameObject);
	}
}
