namespace ColorRoadLib.LevelData
{
    /// <summary>
    /// The page the in-game HUD shows.
    /// </summary>
    public enum MenuSwitch
    {
        None,
        ReadyMenu,
        AlarmMenu,
        GameOverMenu,
        WinnerEffect
    }
}
