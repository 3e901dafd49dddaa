namespace Gravity.ColorRoad
{
    /// <summary>
    /// Selects an item in its panel.
    /// </summary>
    public class SelectItemWayData
    {
        public string ItemID { get; set; }
        public ItemType CollectItemType { get; set; }
        public string CollectItemID { get; set; }
    }
}
