using System;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// An item granted for TermlyTime.
    /// </summary>
    public class TermlyRewardData
    {
        public string ItemID { get; set; }
        public ItemRef ItemRef { get; set; }
        public TimeSpan TermlyTime { get; set; }
        public int Weight { get; set; }
    }
}
