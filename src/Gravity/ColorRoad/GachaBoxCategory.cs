namespace Gravity.ColorRoad
{
    /// <summary>
    /// A gacha box category and its draw weight.
    /// </summary>
    public class GachaBoxCategory
    {
        public string ItemID { get; set; }
        public int Weight { get; set; }
    }
}
