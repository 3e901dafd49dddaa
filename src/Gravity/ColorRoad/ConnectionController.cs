namespace Gravity.ColorRoad
{
    /// <summary>
    /// Owns the connection to the remote server and its session.
    /// </summary>
    public class ConnectionController
    {
        public static ConnectionController Instance { get; } = new ConnectionController();

        public SessionController SessionController { get; } = new SessionController();
    }
}
