using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/KPIData.
    /// </summary>
    public class KPIContainer
    {
        public List<KPIConfig> configItems { get; set; }
    }
}
