namespace Gravity.ColorRoad
{
    /// <summary>
    /// Names an item by type and id.
    /// </summary>
    public class ItemRef
    {
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
    }
}
