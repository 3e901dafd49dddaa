// Small working replacement of the Lidgren networking library's NetClient: it only makes
// messages; there is no connection and no send.
namespace Lidgren.Network
{
    public class NetClient
    {
        public NetOutgoingMessage CreateMessage()
        {
            return new NetOutgoingMessage();
        }
    }
}
