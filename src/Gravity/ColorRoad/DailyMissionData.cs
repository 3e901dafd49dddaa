namespace Gravity.ColorRoad
{
    /// <summary>
    /// A daily mission, drawn from its category; GameTime targets are minutes.
    /// </summary>
    public class DailyMissionData
    {
        public int MissionID { get; set; }
        public KPIType Type { get; set; }
        public int TargetValue { get; set; }
        public Reward Reward { get; set; }
        public string CategoryID { get; set; }
        public MissionType MissionType { get; set; }
        public string GotoWayItemID { get; set; }
    }
}
