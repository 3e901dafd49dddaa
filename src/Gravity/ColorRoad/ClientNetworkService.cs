namespace Gravity.ColorRoad
{
    /// <summary>
    /// The client of the remote server. The remote mode is left out of this build, so there is no
    /// instance: Instance stays null.
    /// </summary>
    public class ClientNetworkService
    {
        public static ClientNetworkService Instance { get; }

        public IServerNetworkService ServerService { get; }
    }
}
