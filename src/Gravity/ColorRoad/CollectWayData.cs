namespace Gravity.ColorRoad
{
    /// <summary>
    /// A way to go and get an item; WayItemID is a row of the way table of its type.
    /// </summary>
    public class CollectWayData
    {
        public string ItemID { get; set; }
        public CollectWayType CollectWay { get; set; }
        public string WayItemID { get; set; }
    }
}
