/// <summary>
/// A category of pending items (completed, unclaimed missions) that red-point badges count.
/// </summary>
public enum BaseNodeType
{
    AchivementGame,
    AchivementPlayer,
    DailyMission
}
