using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Client/HoleData: one hole table per game mode.
    /// </summary>
    public class HoleDataContainer
    {
        public List<HoleItemData> HoleItems { get; set; }
        public List<HoleItemData> RoyaleHoleItems { get; set; }
        public List<HoleItemData> SoloHoleItems { get; set; }
    }
}
