/// <summary>
/// The kind of object EnemyPositionMonitor follows.
/// </summary>
public enum PositionMonitorTargetType
{
    Enemy
}
