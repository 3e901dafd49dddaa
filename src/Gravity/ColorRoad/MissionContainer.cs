/*
 * Holds the four mission tables: unlock missions, achievement missions, daily missions, and the
 * random categories for daily missions.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/MissionData.
    /// </summary>
    public class MissionContainer
    {
        public List<UnlockMissionData> UnlockMissionItems { get; set; }
        public List<AchievementMissionData> AchivementMissionItems { get; set; }
        public List<DailyMissionData> DailyMissionItems { get; set; }
        public List<DailyMissionRandomCategory> DailyMissionCategoryItems { get; set; }
    }
}
