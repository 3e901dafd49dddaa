namespace Gravity.ColorRoad
{
    /// <summary>
    /// How many daily missions are drawn from a category.
    /// </summary>
    public class DailyMissionRandomCategory
    {
        public string CategoryID { get; set; }
        public int RnadomCount { get; set; }
    }
}
