using Tools;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsLogger
    {
        private static readonly Color LogColor = Color.cyan;
        private const string Prefix = "[Analytics]";

        public static void LogEvent(IAnalyticPlatform platform, string eventName, string paramStr = null)
        {
            var logString = $"{Prefix} {platform.Name} (init: {platform.IsInitialized}) Event: {eventName}";
            if (!paramStr.IsNullOrEmpty())
            {
                logString += $" [{paramStr}]";
            }
#if SHOW_LOGS
            Debug.Log(logString.SetColor(LogColor).ToStringBuilder());
#endif
        }
        
        public static void LogCustomKey(IAnalyticPlatform platform, string key, string value)
        {
            var logString = $"{Prefix} Log {platform.Name} custom key: " + key;
            if (!value.IsNullOrEmpty())
            {
                logString += $" [{value}]";
            }
#if SHOW_LOGS
            Debug.Log(logString.SetColor(LogColor).ToStringBuilder());
#endif
        }
    }
}
