// Small working replacement of the Lidgren networking library's NetDeliveryMethod.
namespace Lidgren.Network
{
    public enum NetDeliveryMethod
    {
        ReliableOrdered,
    }
}
