namespace Gravity.ColorRoad
{
    /// <summary>
    /// An achievement; those of one AchiveCategory form a chain.
    /// </summary>
    public class AchievementMissionData
    {
        public int MissionID { get; set; }
        public KPIType Type { get; set; }
        public int TargetValue { get; set; }
        public Reward Reward { get; set; }
        public string AchiveCategory { get; set; }
        public AchivementMissionType AchivementType { get; set; }
        public MissionType MissionType { get; set; }
        public string GotoWayItemID { get; set; }
    }
}
