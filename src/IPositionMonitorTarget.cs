using UnityEngine;

/// <summary>
/// An object EnemyPositionMonitor follows: it shows its labels only while near the player.
/// </summary>
public interface IPositionMonitorTarget
{
    Vector3 TargetPosition { get; }

    void ChangeVisibleState(bool visible);
}
