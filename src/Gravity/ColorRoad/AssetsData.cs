namespace Gravity.ColorRoad
{
    /// <summary>
    /// A scene asset of the gallery, and how it is unlocked.
    /// </summary>
    public class AssetsData
    {
        public string ItemID { get; set; }
        public UnlockType UnlockType { get; set; }
        public string UnlockItemID { get; set; }
        public string IconName { get; set; }
        public ItemType ItemType { get; set; }
        public string AssetName { get; set; }
        public string AssetInfo { get; set; }
        public string BigImageName { get; set; }
        public string ShadowImageName { get; set; }
        public bool IsCanUnlock { get; set; }
    }
}
