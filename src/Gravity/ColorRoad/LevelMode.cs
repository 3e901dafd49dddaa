namespace Gravity.ColorRoad
{
    /// <summary>
    /// The mode of a round; it picks the hole table.
    /// </summary>
    public enum LevelMode
    {
        Normal,
        Solo,
        BattleRoyale,
        RootingGame,
    }
}
