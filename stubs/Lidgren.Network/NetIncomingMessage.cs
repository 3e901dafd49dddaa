// Small working replacement of the Lidgren networking library's NetIncomingMessage.
namespace Lidgren.Network
{
    public class NetIncomingMessage : NetBuffer
    {
    }
}
