/*
 * Groups the collect-way rows with the three way tables whose rows they point to by WayItemID, one
 * list per table.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/CollectWayData.
    /// </summary>
    public class CollectWayContainer
    {
        public List<CollectWayData> CollectWayItems { get; set; }
        public List<GoToPanelWayData> GoToPanelWayItems { get; set; }
        public List<StartGameWayData> StartGameWayItems { get; set; }
        public List<SelectItemWayData> SelectItemWayItems { get; set; }
    }
}
