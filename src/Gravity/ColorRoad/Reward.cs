namespace Gravity.ColorRoad
{
    /// <summary>
    /// An amount of one item, paid by a reward table or a reply.
    /// </summary>
    public class Reward : IItemData
    {
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        public int Amount { get; set; }
    }
}
