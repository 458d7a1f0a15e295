using Melsatra;
using UnityEngine;

namespace RED.Service
{
    public class LogService
    {
        /// <summary>
        /// Log error messages, log errors that should require investigate
        /// </summary>
        public static void LogError(string message, int logLevel = 1)
        {
            // With no current skin every message is logged; otherwise only levels at or below the
            // configured LogLevel pass, so a higher setting shows more.
            if (ApplicationDetails.CurrentSkin == null || REDApplicationDetails.CurrentDetails.LogLevel >= logLevel)
            {
                Debug.LogError(message);
            }
        }

        /// <summary>
        /// Log warning messages, log errors which might be better avoid
        /// </summary>
        public static void LogWarning(string message, int logLevel = LogLevel.Warning)
        {
            if (ApplicationDetails.CurrentSkin == null || REDApplicationDetails.CurrentDetails.LogLevel >= logLevel)
            {
                Debug.LogWarning(message);
            }
        }

        /// <summary>
        /// Log normal messages, log errors resulting from normal execution
        /// </summary>
        public static void Log(string message, int logLevel = 3)
        {
            if (ApplicationDetails.CurrentSkin == null || REDApplicationDetails.CurrentDetails.LogLevel >= logLevel)
            {
                Debug.Log(message);
            }
        }
    }

    /// <summary>
    /// Levels passed to LogService: 1 error, 2 warning, 3 normal, 4 developer-only messages.
    /// </summary>
    public static class LogLevel
    {
        public const int Warning = 2;
    }

    public static class MessageType
    {
        public const int DevOnly = 4;
    }
}
