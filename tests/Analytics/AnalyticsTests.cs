/*
 * Checks the analytics path from a scene trigger to the platform: an event logger sits on an
 * object with TriggerOnStart, fires within the first frame and passes its key to the recording
 * platform. Further tests cover an empty key that sends nothing, a second Init that keeps the
 * first platform, and a dummy platform that prints nothing. Each scene test destroys its object
 * and then runs a frame, so the next test starts without it.
 */
using Analytics;
using Tests.Tools;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.Analytics
{
	public class AnalyticsTests
	{
		// AnalyticsEventLogger is internal to the game: a scene names it, as here by its type name.
		private static readonly System.Type EventLoggerType = typeof(AnalyticsManager).Assembly.GetType("Analytics.AnalyticsEventLogger");

		private static GameObject SceneObjectLoggingOnStart(string key)
		{
			var go = new GameObject("ShopEntrance");
			var logger = go.AddComponent(EventLoggerType);
			// The key is written before the first frame runs, so it is already set when the
			// trigger fires on start.
			SerializedFields.Set(logger, "_key", key);
			go.AddComponent<TriggerOnStart>();
			return go;
		}

		[Fact]
		public void TriggeredEventLoggerSendsItsKeyToThePlatform()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			var go = SceneObjectLoggingOnStart("OpenedShop");

			PlayerLoop.RunFrames(1);

			Assert.True(AnalyticsManager.Instance.IsInitAndPlatformRunning);
			// The logger sends its key as the value under the event name AnalyticEvent, and
			// Assert.Single also proves that only one event was sent.
			Assert.Equal(("AnalyticEvent", "OpenedShop"), Assert.Single(platform.Events));
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void EventLoggerWithoutKeySendsNothing()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			var go = SceneObjectLoggingOnStart("");

			PlayerLoop.RunFrames(1);

			Assert.Empty(platform.Events);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void LaterInitKeepsTheFirstPlatform()
		{
			var platform = RecordingAnalyticsPlatform.Install();

			AnalyticsManager.Instance.Init(new DummyAnalyticsPlatform());
			// Going through CurrentPlatform, the event reaches the recording platform only if the
			// dummy Init was ignored. The recorder formats a long with a success flag as
			// value|success, which gives 2|True.
			AnalyticsManager.CurrentPlatform.LogEvent(AnalyticsStandardEvents.GameCompletion, 2L, true);

			Assert.Equal((AnalyticsStandardEvents.GameCompletion, "2|True"), Assert.Single(platform.Events));
		}

		[Fact]
		public void DummyPlatformTraceStaysSilentWithoutShowLogs()
		{
			// The build defines no SHOW_LOGS, so AnalyticsLogger builds its line and prints nothing.
			var logged = Logs.Capture(() =>
			{
				var dummy = new DummyAnalyticsPlatform();
				dummy.LogEvent(AnalyticsStandardEvents.ButtonClick, "Play");
				dummy.SetCustomKey("language", "ja");
			});

			Assert.Empty(logged);
		}
	}
}
