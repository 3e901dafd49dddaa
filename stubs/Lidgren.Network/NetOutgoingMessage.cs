// Small working replacement of the Lidgren networking library's NetOutgoingMessage.
namespace Lidgren.Network
{
    public class NetOutgoingMessage : NetBuffer
    {
    }
}
