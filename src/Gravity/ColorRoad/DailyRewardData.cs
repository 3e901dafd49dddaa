using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The sign-in reward of each day listed in Container.
    /// </summary>
    public class DailyRewardData
    {
        public List<int> Container { get; set; }
        public List<Reward> Rewards { get; set; }
        public DailyRewardType Type { get; set; }
    }
}
