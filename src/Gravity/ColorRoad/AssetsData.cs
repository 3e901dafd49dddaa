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
    }
}
