/*
 * Declares a handler type that receives one incoming Lidgren network message.
 */
using Lidgren.Network;

namespace Gravity
{
    public delegate void NetworkMessageDelegate(NetIncomingMessage netMsg);
}
