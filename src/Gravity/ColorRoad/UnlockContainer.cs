using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/UnlockData: the costs an UnlockItemID points to.
    /// </summary>
    public class UnlockContainer
    {
        public List<AdUnlockData> AdUnlockItems { get; set; }
        public List<CurrencyUnlockData> CurrencyUnlockItems { get; set; }
        public List<KPIUnlockData> KPIUnlockItems { get; set; }
    }
}
