namespace Gravity.ColorRoad
{
    /// <summary>
    /// Unlock by completing an unlock mission.
    /// </summary>
    public class KPIUnlockData
    {
        public string ItemID { get; set; }
        public int MissionID { get; set; }
    }
}
