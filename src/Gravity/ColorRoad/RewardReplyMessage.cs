/*
 * Carries a list of Reward amounts; the list starts null until set.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    public class RewardReplyMessage
    {
        public List<Reward> Rewards { get; set; }
    }
}
