/*
 * Groups the daily sign-in reward rows and the termly reward rows as two separate lists.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/DailyRewardData.
    /// </summary>
    public class DailyRewardContainer
    {
        public List<DailyRewardData> DailyRewardItems { get; set; }
        public List<TermlyRewardData> TermlyRewardItems { get; set; }
    }
}
