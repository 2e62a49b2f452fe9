/*
 * Records every call made on it as a platform as a (name, value) pair in Events, so tests can
 * assert what was sent and in what order. One shared instance is passed to Init, and its list is
 * cleared on each Install. Every test therefore starts from an empty record while the manager
 * keeps pointing at the same object.
 */
using System.Collections.Generic;
using Analytics;

namespace Tests.Analytics
{
	/// <summary>
	/// Test platform: keeps what reaches it. Installed once, since AnalyticsManager.Init keeps the first platform.
	/// </summary>
	internal sealed class RecordingAnalyticsPlatform : IAnalyticPlatform
	{
		public static readonly RecordingAnalyticsPlatform Instance = new RecordingAnalyticsPlatform();

		public readonly List<(string Name, string Value)> Events = new List<(string, string)>();

		public static RecordingAnalyticsPlatform Install()
		{
			AnalyticsManager.Instance.Init(Instance);
			// The list is cleared after Init, so anything logged by an earlier test is dropped
			// even though Init keeps the instance that is already installed.
			Instance.Events.Clear();
			return Instance;
		}

		public bool IsInitialized => true;
		public string Name => "Recording";

		/// <summary>
		/// The key: prefix keeps custom keys apart from event names in Events.
		/// </summary>
		public void SetCustomKey(string key, string value) => Events.Add(("key:" + key, value));
		public void LogException(System.Exception exception) => Events.Add(("exception", exception.Message));
		public void LogEvent(string eventName) => Events.Add((eventName, null));
		public void LogEvent(string eventName, string value) => Events.Add((eventName, value));
		/// <summary>
		/// The invariant culture makes 0.5 record as "0.5" under any locale, while the overloads
		/// that take a success flag use concatenation, which follows the current culture.
		/// </summary>
		public void LogEvent(string eventName, double value) => Events.Add((eventName, value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		public void LogEvent(string eventName, long value) => Events.Add((eventName, value.ToString()));
		public void LogEvent(string eventName, bool value) => Events.Add((eventName, value.ToString()));
		public void LogEvent(string eventName, string value, bool success) => Events.Add((eventName, value + "|" + success));
		public void LogEvent(string eventName, double value, bool success) => Events.Add((eventName, value + "|" + success));
		public void LogEvent(string eventName, long value, bool success) => Events.Add((eventName, value + "|" + success));
	}
}
