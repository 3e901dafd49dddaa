namespace Gravity.ColorRoad
{
    /// <summary>
    /// Unlock by watching the ad AdvertisementID, times views.
    /// </summary>
    public class AdUnlockData
    {
        public string ItemID { get; set; }
        public int times { get; set; }
        public string AdvertisementID { get; set; }
    }
}
