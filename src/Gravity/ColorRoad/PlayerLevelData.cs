namespace Gravity.ColorRoad
{
    /// <summary>
    /// The experience needed within one player level.
    /// </summary>
    public class PlayerLevelData
    {
        public int Level { get; set; }
        public int Experience { get; set; }
    }
}
