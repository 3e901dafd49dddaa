namespace Gravity.ColorRoad
{
    /// <summary>
    /// A mission that unlocks RelateItem when completed.
    /// </summary>
    public class UnlockMissionData
    {
        public int MissionID { get; set; }
        public KPIType Type { get; set; }
        public int TargetValue { get; set; }
        public ItemRef RelateItem { get; set; }
    }
}
