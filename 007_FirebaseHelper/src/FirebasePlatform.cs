/*
 * Analytics platform component that forwards its logging calls to AnalyticsLogger, passing itself
 * as the source. It reports readiness through the FirebaseInitializer required on the same
 * GameObject. Each LogEvent overload flattens its value into one string, or null, before
 * forwarding. SetCustomKey uses the logger's custom-key call instead.
 */
using System;
using Analytics;
using UnityEngine;

namespace FirebaseHelper
{
    /// <summary>
    /// Firebase 初期化管理
    /// </summary>
    [RequireComponent(typeof(FirebaseInitializer))]
    public class FirebasePlatform : MonoBehaviour, IAnalyticPlatform
    {
        private FirebaseInitializer _initializer;

        /// <summary> このプラットフォームが初期化されているか </summary>
        public bool IsInitialized => _initializer != null && _initializer.IsInitialized;

        /// <summary> このプラットフォームの名前 </summary>
        public string Name => "Firebase";

        private void Awake()
        {
            // RequireComponent makes Unity add a FirebaseInitializer alongside this component, so
            // this lookup finds it. Until Awake runs, the field is null and IsInitialized reports
            // false.
            _initializer = GetComponent<FirebaseInitializer>();
        }

        // IAnalyticPlatform の実装
        public void LogEvent(string eventName)
        {
            AnalyticsLogger.LogEvent(this, eventName, null);
        }

        public void LogEvent(string eventName, string value)
        {
            AnalyticsLogger.LogEvent(this, eventName, value);
        }

        public void LogEvent(string eventName, double value)
        {
            // ToString uses the current culture, so 1.5 may arrive as "1,5" on some locales.
            AnalyticsLogger.LogEvent(this, eventName, value.ToString());
        }

        public void LogEvent(string eventName, long value)
        {
            AnalyticsLogger.LogEvent(this, eventName, value.ToString());
        }

        public void LogEvent(string eventName, bool value)
        {
            AnalyticsLogger.LogEvent(this, eventName, value.ToString());
        }

        public void LogEvent(string eventName, string value, bool success)
        {
            // No separator is inserted, so value "abc" with success true becomes "abcsuccess:
            // True".
            AnalyticsLogger.LogEvent(this, eventName, value + "success: " + success);
        }

        public void LogEvent(string eventName, double value, bool success)
        {
            AnalyticsLogger.LogEvent(this, eventName, value + "success: " + success);
        }

        public void LogEvent(string eventName, long value, bool success)
        {
            AnalyticsLogger.LogEvent(this, eventName, value + "success: " + success);
        }

        public void SetCustomKey(string key, string value)
        {
            AnalyticsLogger.LogCustomKey(this, key, value);
        }
        
        public void LogException(Exception exception)
        {
        }
    }
}
