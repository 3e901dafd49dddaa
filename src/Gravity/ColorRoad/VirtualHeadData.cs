using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The player's virtual head icons: indices into the virtual-head sprite table.
    /// </summary>
    public class VirtualHeadData
    {
        public List<int> headIconsIndex = new List<int>();
    }
}
