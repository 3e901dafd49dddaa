namespace Gravity.ColorRoad
{
    /// <summary>
    /// A gacha box prize and its draw weight within its category.
    /// </summary>
    public class GachaBoxData
    {
        public string ItemID { get; set; }
        public string CategoryID { get; set; }
        public Reward Reward { get; set; }
        public int Weight { get; set; }
    }
}
