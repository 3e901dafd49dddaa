/*
 * Declares small contracts for dirty-flag marking, an instance ID, and serializing to and from a
 * NetBuffer.
 */
namespace Gravity
{
    public interface IMarkable
    {
        int DirtyFlags { get; set; }
    }

    public interface INetworkObject
    {
        int InstanceID { get; set; }
    }

    public interface IMessage
    {
        void Deserialize(Lidgren.Network.NetBuffer buffer);
        void Serialize(Lidgren.Network.NetBuffer buffer);
    }
}
