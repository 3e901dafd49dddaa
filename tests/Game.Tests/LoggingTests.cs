/*
 * Checks that a UnityLogger made for this test class drops Trace to Warn messages and writes Error
 * and Fatal ones as level, full type name and formatted message joined by bars. Both console
 * streams feed one buffer, so the test holds whichever stream a level goes to.
 */
using System;
using System.IO;
using Gravity;
using Xunit;

namespace Game.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void UnityLoggerWritesOnlyAtOrAboveItsLevel()
        {
            var logger = new UnityLogger(typeof(LoggingTests));
            var output = new StringWriter();
            // The originals are kept so that the finally block restores them even if a logging
            // call throws. Without this, later tests in the process would keep writing into this
            // buffer.
            TextWriter stdout = Console.Out, stderr = Console.Error;
            Console.SetOut(output);
            Console.SetError(output);
            try
            {
                logger.Trace("T-msg {0}", 1);
                logger.Debug("D-msg {0}", 1);
                logger.Info("I-msg {0}", 1);
                logger.Warn("W-msg {0}", 1);
                logger.Error("error {0}", 1);
                logger.Fatal("fatal {0}", 1);
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }

            string text = output.ToString();
            Assert.Contains("Error|Game.Tests.LoggingTests|error 1", text);
            Assert.Contains("Fatal|Game.Tests.LoggingTests|fatal 1", text);
            Assert.DoesNotContain("T-msg", text);
            Assert.DoesNotContain("D-msg", text);
            Assert.DoesNotContain("I-msg", text);
            Assert.DoesNotContain("W-msg", text);
        }
    }
}
