/*
 * Checks NetworkMessageHandlers, the table from message type numbers to NetIncomingMessage
 * handlers. The tests cover register, replace, remove and merge, and the lookup that
 * ClientService.Instance uses to turn a login reply into its ReplyLoginEvent.
 */
using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ColorRoad;
using Lidgren.Network;
using Xunit;

namespace Game.Tests
{
    public class NetworkMessageHandlersTests
    {
        /// <summary>
        /// The two empty methods serve only as distinct delegates, which Assert.Equal tells apart
        /// by method.
        /// </summary>
        static void First(NetIncomingMessage msg) { }
        static void Second(NetIncomingMessage msg) { }

        [Fact]
        public void RegisterReplacesUnregisterRemovesAndUnknownTypesGiveNull()
        {
            var handlers = new NetworkMessageHandlers();
            handlers.RegisterHandler(5, First);
            Assert.Equal(First, handlers.GetHandler(5));

            handlers.RegisterHandler(5, Second);
            Assert.Equal(Second, handlers.GetHandler(5));

            // A null handler can be registered, and it reads back as null just as an unknown type
            // does.
            handlers.RegisterHandler(6, null);
            Assert.Null(handlers.GetHandler(6));

            handlers.UnregisterHandler(5);
            // Removing the same type twice does not throw.
            handlers.UnregisterHandler(5);
            Assert.Null(handlers.GetHandler(5));
        }

        [Fact]
        public void AddHandlersThrowsOnATypeAlreadyPresent()
        {
            var handlers = new NetworkMessageHandlers();
            handlers.RegisterHandler(2, First);
            var more = new NetworkMessageHandlers();
            more.RegisterHandler(1, Second);
            handlers.AddHandlers(more);
            Assert.Equal(Second, handlers.GetHandler(1));

            var clash = new NetworkMessageHandlers();
            clash.RegisterHandler(2, Second);
            // A merge that meets a type already present throws ArgumentException, and the existing
            // entry for that type is kept.
            Assert.Throws<ArgumentException>(() => handlers.AddHandlers(clash));
            Assert.Equal(First, handlers.GetHandler(2));
        }

        [Fact]
        public void TheClientServiceTableRaisesTheEventOfAServerMessage()
        {
            var msg = new NetIncomingMessage();
            msg.Write((int)LoginResult.AccountNotExists);
            msg.Write("s1");
            var logins = new List<string>();
            Action<LoginResult, string> onLogin = (r, id) => logins.Add(r + " " + id);
            ClientService.Instance.ReplyLoginEvent += onLogin;
            // The handler reads the int result first, then the id string. The null-conditional
            // call does nothing if no handler is registered, and the empty list would then show
            // it.
            ClientService.Instance.handlers.GetHandler((ushort)ClientServiceMsgType.ReplyLogin)?.Invoke(msg);
            // Removed straight after the call, since the singleton outlives the test.
            ClientService.Instance.ReplyLoginEvent -= onLogin;
            Assert.Equal(new[] { "AccountNotExists s1" }, logins);
        }
    }
}
