/*
 * Writes log lines to the Unity console, prefixed with "level|full type name|". Two static
 * settings are shared by every instance: a minimum level, which defaults to Error, and a type-name
 * substring filter. Each method returns early when the minimum is above its own level or the
 * filter rejects this logger's type. With the defaults, only Error and Fatal are printed.
 */
using System;
using System.Linq;

namespace Gravity
{
    public class UnityLogger : ILogger
    {
        /// <summary>
        /// Checks use enum order: Warn with this set to Error gives Error &gt; Warn, so it returns
        /// without logging.
        /// </summary>
        static LogLevel logLevel = LogLevel.Error;
        /// <summary>
        /// Empty means no filtering. Otherwise only loggers whose full type name contains this
        /// text, as a case-sensitive match, print anything.
        /// </summary>
        static string typeFilter = string.Empty;
        private string typeName;

        /// <summary>
        /// The member order sets severity, Trace lowest and Fatal highest, and the level checks
        /// depend on it.
        /// </summary>
        public enum LogLevel
        {
            Trace,
            Debug,
            Info,
            Warn,
            Error,
            Fatal,
        }

        public UnityLogger(Type type)
        {
            typeName = type.FullName;
        }

        bool CheckFilter()
        {
            if (string.IsNullOrEmpty(typeFilter))
            {
                return true;
            }

            if (typeName.Contains(typeFilter))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the text is prefixed, so the {0}-style placeholders still line up: Trace("x {0}",
        /// 5) from Gravity.Foo prints "Trace|Gravity.Foo|x 5".
        /// </summary>
        string UpdateFormatString(LogLevel level, string format)
        {
            return $"{level}|{typeName}|{format}";
        }

        public void Trace(string format, params object[] args)
        {
            if (logLevel > LogLevel.Trace)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Trace, format);
            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Debug(string format, params object[] args)
        {
            if (logLevel > LogLevel.Debug)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Debug, format);
            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Info(string format, params object[] args)
        {
            if (logLevel > LogLevel.Info)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Info, format);
            UnityEngine.Debug.LogFormat(format, args);
        }
        public void Warn(string format, params object[] args)
        {
            if (logLevel > LogLevel.Warn)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Warn, format);
            UnityEngine.Debug.LogWarningFormat(format, args);
        }
        public void Error(string format, params object[] args)
        {
            if (logLevel > LogLevel.Error)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Error, format);
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        /// <summary>
        /// Exceptions go to LogException without the level and type prefix, but the same level and
        /// filter checks apply.
        /// </summary>
        public void Error(Exception ex)
        {
            if (logLevel > LogLevel.Error)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            UnityEngine.Debug.LogException(ex);
        }

        /// <summary>
        /// Fatal has no separate Unity channel, so it is printed through LogErrorFormat like Error.
        /// </summary>
        public void Fatal(string format, params object[] args)
        {
            if (logLevel > LogLevel.Fatal)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Fatal, format);
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        public void Fatal(Exception ex)
        {
            if (logLevel > LogLevel.Fatal)
            {
                return;
            }

            if (CheckFilter() == false)
            {
                return;
            }

            UnityEngine.Debug.LogException(ex);
        }
    }
}
