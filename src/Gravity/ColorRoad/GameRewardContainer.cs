/*
 * Holds three reward tables: per-rank rows for classic and royale rounds, and rows keyed by
 * progress id for solo rounds.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/GameRewardData.
    /// </summary>
    public class GameRewardContainer
    {
        public List<GameRewardData> GameRewardItems { get; set; }
        public List<SoloRewardData> SoloRewardItems { get; set; }
        public List<GameRewardData> RoyaleRewardItems { get; set; }
    }
}
