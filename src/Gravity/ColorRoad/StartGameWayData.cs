namespace Gravity.ColorRoad
{
    /// <summary>
    /// Starts a round.
    /// </summary>
    public class StartGameWayData
    {
        public string ItemID { get; set; }
        public GameType GameType { get; set; }
    }
}
