namespace Gravity.ColorRoad
{
    /// <summary>
    /// An avatar or a head label, and how it is unlocked.
    /// </summary>
    public class AvatarData
    {
        public string ItemID { get; set; }
        public UnlockType UnlockType { get; set; }
        public string UnlockItemID { get; set; }
        public string InGameAssetName { get; set; }
        public string ItemName { get; set; }
        public string ModelName { get; set; }
    }
}
