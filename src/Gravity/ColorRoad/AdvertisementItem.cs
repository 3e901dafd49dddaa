namespace Gravity.ColorRoad
{
    /// <summary>
    /// The ad shown for one category.
    /// </summary>
    public class AdvertisementItem
    {
        public string ItemID { get; set; }
        public AdCategory Category { get; set; }
        public string AdSceneID { get; set; }
        public AdsType ItemAdsType { get; set; }
    }
}
