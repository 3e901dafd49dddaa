/*
 * A logger with one method per severity from Trace to Fatal, each taking a format string and
 * arguments.
 */
using System;

namespace Gravity
{
    public interface ILogger
    {
        void Trace(string format, params object[] args);
        void Info(string format, params object[] args);
        void Debug(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        void Fatal(string format, params object[] args);

        /// <summary>
        /// Exception overloads exist only for Error and Fatal.
        /// </summary>
        void Error(Exception ex);
        void Fatal(Exception ex);
    }
}
