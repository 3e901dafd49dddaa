using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/AdvertisementData.
    /// </summary>
    public class AdvertisementContainer
    {
        public List<AdvertisementItem> AdvertisementItems { get; set; }
    }
}
