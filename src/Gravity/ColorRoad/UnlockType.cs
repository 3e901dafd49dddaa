namespace Gravity.ColorRoad
{
    /// <summary>
    /// How an item is unlocked. The screens sort by this value, so the free kinds come first.
    /// </summary>
    public enum UnlockType
    {
        Default,
        Natural,
        Currency,
        Ad,
        KPI,
        Virtual,
        DailyReward,
        DailyMissionReward,
        AchivementReward,
        GachaBoxReward,
    }
}
