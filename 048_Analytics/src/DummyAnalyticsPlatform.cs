/*
 * Stands in for a real analytics platform: it reports itself as not initialized and turns events
 * and custom keys into debug lines through AnalyticsLogger, which prints them only when SHOW_LOGS
 * is defined. Each LogEvent overload turns its value into text and passes it to one private
 * helper.
 */
using System;
using UnityEngine;

namespace Analytics
{
    public sealed class DummyAnalyticsPlatform : IAnalyticPlatform
    {
        public bool IsInitialized => false;

        public string Name => "Dummy";


        private void DebugLogEvent(string eventName, string paramStr)
        {
            AnalyticsLogger.LogEvent(this, eventName, paramStr);
        }
        
        public void LogEvent(string eventName)
        {
            // An empty parameter string makes AnalyticsLogger add no bracketed part to the line.
            DebugLogEvent(eventName, "");
        }

        public void LogEvent(string eventName, string value)
        {
            DebugLogEvent(eventName, value);
        }

        public void LogEvent(string eventName, double value)
        {
            // double.ToString uses the current culture, so 1.5 may print as 1,5 under some
            // locales.
            DebugLogEvent(eventName, value.ToString());
        }

        public void LogEvent(string eventName, long value)
        {
            DebugLogEvent(eventName, value.ToString());
        }

        public void LogEvent(string eventName, bool value)
        {
            DebugLogEvent(eventName, value.ToString());
        }

        public void LogEvent(string eventName, string value, bool success)
        {
            DebugLogEvent(eventName, value + "success: " + success);
        }

        public void LogEvent(string eventName, double value, bool success)
        {
            DebugLogEvent(eventName, value + "success: " + success);
        }

        public void LogEvent(string eventName, long value, bool success)
        {
            DebugLogEvent(eventName, value + "success: " + success);
        }

        public void SetCustomKey(string key, string value)
        {
            AnalyticsLogger.LogCustomKey(this, key, value);
        }

        /// <summary>
        /// Exceptions are neither logged nor passed on here.
        /// </summary>
        public void LogException(Exception exception)
        {
        }
    }
}
