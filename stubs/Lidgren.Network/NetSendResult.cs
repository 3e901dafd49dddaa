// Small working replacement of the Lidgren networking library's NetSendResult.
namespace Lidgren.Network
{
    public enum NetSendResult
    {
    }
}
