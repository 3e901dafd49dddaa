using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the robots around the player (centerTarget): a robot's labels show while it is within
/// visibleDistance of the player, as if on screen.
/// </summary>
public class EnemyPositionMonitor : MonoBehaviour
{
    public Transform centerTarget;
    public float visibleDistance = 30f;

    private readonly List<IPositionMonitorTarget> targets = new List<IPositionMonitorTarget>();

    private static EnemyPositionMonitor instance;

    public static EnemyPositionMonitor Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (centerTarget == null)
            return;

        foreach (IPositionMonitorTarget target in targets)
        {
            Vector3 offset = target.TargetPosition - centerTarget.position;
            offset.y = 0;
            target.ChangeVisibleState(offset.sqrMagnitude <= visibleDistance * visibleDistance);
        }
    }

    public void AddTarget(IPositionMonitorTarget target)
    {
        targets.Add(target);
    }

    public void RemoveTarget(IPositionMonitorTarget target)
    {
        targets.Remove(target);
    }
}
