using Lidgren.Network;

namespace Gravity
{
    /// <summary>
    /// Holds the network client. The local server's pushes build their buffers with it too, so it
    /// exists offline.
    /// </summary>
    public class NetworkCore
    {
        public static NetworkCore Instance { get; } = new NetworkCore();

        public NetClient Client { get; } = new NetClient();
    }
}
