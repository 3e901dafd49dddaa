namespace Gravity.ColorRoad
{
    /// <summary>
    /// The remote server's game state; created on login, which the local mode never raises.
    /// </summary>
    public class GameStateMessage
    {
    }
}
