/// <summary>
/// A red-point badge that counts the pending items below it.
/// </summary>
public enum ObserverType
{
    None,
    MainMenuAchivementIcon,
    Achivement_GameIcon,
    Achivement_PlayerIcon,
    DailyMissionIcon
}
