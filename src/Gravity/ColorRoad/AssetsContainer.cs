using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/AssetsData.
    /// </summary>
    public class AssetsContainer
    {
        public List<AssetsData> AssetsItems { get; set; }
    }
}
