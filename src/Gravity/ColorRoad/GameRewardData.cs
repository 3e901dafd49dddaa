namespace Gravity.ColorRoad
{
    /// <summary>
    /// What a classic or royale round pays for a rank.
    /// </summary>
    public class GameRewardData
    {
        public int Rank { get; set; }
        public int ExperienceReward { get; set; }
        public int CurrencyReward { get; set; }
    }
}
