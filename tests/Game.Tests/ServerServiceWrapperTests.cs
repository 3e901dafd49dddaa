/*
 * Checks that ServerServiceWrapper holds each request back until the queue it hands out is run. A
 * request made while that queue is running goes into the next queue, not the one being drained. A
 * DispatchProxy implements IServerService and records every call that reaches it.
 */
using System.Collections.Generic;
using System.Reflection;
using Gravity.ColorRoad;
using Xunit;

namespace Game.Tests
{
    public class ServerServiceWrapperTests
    {
        /// <summary>Records the server calls that reach it, with their arguments.</summary>
        public class RecordingServer : DispatchProxy
        {
            public List<string> Calls = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Arguments are joined with commas, so UnlockItems("a1", ItemType.Avatar, 2) is
                // recorded as UnlockItems(a1,Avatar,2).
                Calls.Add(method.Name + "(" + string.Join(",", args) + ")");
                return null;
            }
        }

        [Fact]
        public void RequestsWaitAndRunInOrderWhenTheQueueRuns()
        {
            var server = DispatchProxy.Create<IServerService, RecordingServer>();
            // The proxy is typed as IServerService, so getting at its recorder takes a cast
            // through object.
            var calls = ((RecordingServer)(object)server).Calls;
            var wrapper = new ServerServiceWrapper(server);
            wrapper.SetUsername("Ann");
            wrapper.UnlockItems("a1", ItemType.Avatar, 2);
            Assert.Empty(calls);

            var queue = wrapper.GetQueue();
            Assert.Equal(2, queue.Count);
            queue.Dequeue()();
            // Logout is requested while the handed-out queue is running. It does not join that
            // queue, which still holds only UnlockItems.
            wrapper.Logout();
            Assert.Single(queue);
            queue.Dequeue()();
            Assert.Equal(new[] { "SetUsername(Ann)", "UnlockItems(a1,Avatar,2)" }, calls);

            var next = wrapper.GetQueue();
            Assert.Single(next);
            next.Dequeue()();
            Assert.Equal("Logout()", calls[2]);
            Assert.Empty(wrapper.GetQueue());
        }
    }
}
