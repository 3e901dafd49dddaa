namespace Gravity.ColorRoad
{
    /// <summary>
    /// What a solo round pays for a progress id.
    /// </summary>
    public class SoloRewardData
    {
        public int ItemID { get; set; }
        public int ExperienceReward { get; set; }
        public int CurrencyReward { get; set; }
    }
}
