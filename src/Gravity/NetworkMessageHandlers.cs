using System.Collections.Generic;
using System.Reflection;

namespace Gravity
{
    /// <summary>
    /// Maps ushort message types to handler delegates. RegisterHandler refuses a null handler with
    /// an error log and replaces an existing entry with a warning. GetHandler returns null for an
    /// unknown type.
    /// </summary>
    public class NetworkMessageHandlers
    {
        private static readonly ILogger logger = new UnityLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private Dictionary<ushort, NetworkMessageDelegate> handlers = new Dictionary<ushort, NetworkMessageDelegate>();

        public NetworkMessageHandlers()
        {
        }

        public void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            if (handler == null)
            {
                logger.Error("Handler is null");
                return;
            }

            if (handlers.ContainsKey(msgType))
            {
                logger.Warn("Replace replace {0}", msgType);
                handlers.Remove(msgType);
            }

            logger.Trace("RegisterHandler msgType: {0} handler {1}", msgType, handler.Method.Name);
            handlers.Add(msgType, handler);
        }

        public void UnregisterHandler(ushort msgType)
        {
            if (handlers.ContainsKey(msgType) == false)
            {
                logger.Warn("Unregistered msgType " + msgType);
                return;
            }

            logger.Trace("UnregisterHandler msgType: {0}", msgType);
            handlers.Remove(msgType);
        }

        /// <summary>
        /// Uses Dictionary.Add, so a message type already present here throws ArgumentException
        /// instead of being replaced, unlike RegisterHandler.
        /// </summary>
        public void AddHandlers(NetworkMessageHandlers newHandlers)
        {
            foreach (var item in newHandlers.handlers)
            {
                handlers.Add(item.Key, item.Value);
            }
        }

        public NetworkMessageDelegate GetHandler(ushort msgType)
        {
            if (this.handlers.ContainsKey(msgType))
            {
                return this.handlers[msgType];
            }
            return null;
        }

        /// <summary>
        /// The null-conditional call means this does nothing if handlers has no dictionary; the
        /// object can still be used afterwards.
        /// </summary>
        public void ClearHandler()
        {
            this.handlers?.Clear();
        }
    }
}
