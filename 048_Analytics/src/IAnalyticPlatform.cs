/*
 * Defines what an analytics backend must offer: a name and a readiness flag, custom keys,
 * exception reporting, and event logging with an optional string, number or bool value plus an
 * optional success flag.
 */
using System;
using UnityEngine;

namespace Analytics
{
    public interface IAnalyticPlatform
    {
        bool IsInitialized { get; }
        
        string Name { get; }

        void SetCustomKey(string key, string value);

        void LogException(Exception exception);

        void LogEvent(string eventName);
        void LogEvent(string eventName, string value);
        void LogEvent(string eventName, double value);
        void LogEvent(string eventName, long value);
        void LogEvent(string eventName, bool value);

        void LogEvent(string eventName, string value, bool success);
        void LogEvent(string eventName, double value, bool success);
        void LogEvent(string eventName, long value, bool success);
    }
}
