using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Client/HintData.
    /// </summary>
    public class HintDataContainer
    {
        public List<HintData> HintItems { get; set; }
    }
}
