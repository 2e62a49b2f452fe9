/*
 * Drives the analytics UI components with simulated pointer clicks: a consent toggle bound to the
 * saved analytics option, and click loggers that report ButtonClick with their key. Each test
 * builds a RectTransform object, adds the UI control and the component under test, then checks the
 * option, its saved copy or the recording platform's events. Objects are destroyed and followed by
 * a frame, so their teardown runs before the next test.
 */
using System;
using Analytics;
using Analytics.Views;
using Tests.Analytics;
using Tests.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.AnalyticsViews
{
	/// <summary>
	/// 101: the analytics consent toggle and the click loggers that send "ButtonClick" events to the analytics platform.
	/// </summary>
	public class AnalyticsViewsTests
	{
		private static GameObject NewUIObject(string name) => new GameObject(name, typeof(RectTransform));

		// The loggers are internal to the game: a scene names them, as here by their type name.
		private static Component AddLogger(GameObject go, string typeName, string key)
		{
			// The type is resolved in the assembly of AnalyticsEnablerToogle, and throwOnError
			// makes a wrong name fail here.
			Type type = typeof(AnalyticsEnablerToogle).Assembly.GetType(typeName, true);
			// Deactivating first holds back Awake and OnEnable until the key is set, so a logger
			// that subscribes on enable already has its key.
			go.SetActive(false);
			var logger = go.AddComponent(type);
			SerializedFields.Set(logger, "_key", key);
			go.SetActive(true);
			return logger;
		}

		private static void Destroy(GameObject go)
		{
			UnityEngine.Object.Destroy(go);
			// Destroy only takes effect at the end of the frame, hence the frame run after it.
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ConsentToggleSavesTheAnalyticsOptionAndFollowsIt()
		{
			// The option is persisted, so a temporary data folder keeps the saved value away from
			// the real one.
			using var folder = new TempDataFolder();
			AnalyticsOptions.Instance.AnalyticsEnabled.Value = true;
			var go = NewUIObject("Analytics consent");
			var toggle = go.AddComponent<Toggle>();
			var consent = go.AddComponent<AnalyticsEnablerToogle>();
			// The toggle starts on because the consent component copies the option, set to true
			// just above, onto it.
			Assert.True(toggle.isOn);

			PointerInput.Click(go);

			Assert.False(toggle.isOn);
			Assert.False(AnalyticsOptions.Instance.AnalyticsEnabled.Value);
			// Restarting the folder and building a fresh AnalyticsOptions reads the option back
			// from disk, which proves the click saved it and did not only change memory.
			folder.Restart();
			Assert.False(new AnalyticsOptions().AnalyticsEnabled.Value);

			// Set from elsewhere (the options reset, the dev console), the toggle follows.
			AnalyticsOptions.Instance.AnalyticsEnabled.Value = true;
			Assert.True(toggle.isOn);
			// TriggerAction flips the option, here from true to false, and the toggle follows it.
			consent.TriggerAction();
			Assert.False(AnalyticsOptions.Instance.AnalyticsEnabled.Value);
			Assert.False(toggle.isOn);

			// Restores the process-wide option so later tests start with analytics enabled.
			AnalyticsOptions.Instance.AnalyticsEnabled.Value = true;
			Destroy(go);
		}

		[Fact]
		public void ButtonClickLoggerSendsItsKeyOnEveryClick()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			var go = NewUIObject("Play");
			go.AddComponent<Button>();
			AddLogger(go, "Analytics.Views.ButtonClickLogger", "PlayButton");
			// Running a frame lets Start run on both components before the first click.
			PlayerLoop.RunFrames(1);

			PointerInput.Click(go);
			PointerInput.Click(go);

			// Two clicks produce two identical events, so the logger sends on every click and not
			// only on the first.
			Assert.Equal(new[] { ("ButtonClick", "PlayButton"), ("ButtonClick", "PlayButton") }, platform.Events);
			Destroy(go);
		}

		[Fact]
		public void ButtonWithoutKeyLogsNothing()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			var go = NewUIObject("Unlabelled");
			go.AddComponent<Button>();
			AddLogger(go, "Analytics.Views.ButtonClickLogger", "");
			PlayerLoop.RunFrames(1);

			PointerInput.Click(go);

			Assert.Empty(platform.Events);
			Destroy(go);
		}

		[Fact]
		public void ToggleClickLoggerSendsItsKeyOnEachChangeWhileEnabled()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			var go = NewUIObject("Music");
			var toggle = go.AddComponent<Toggle>();
			var logger = (Behaviour)AddLogger(go, "Analytics.Views.ToggleClickLogger", "MusicToggle");

			PointerInput.Click(go);
			PointerInput.Click(go);
			Assert.Equal(new[] { ("ButtonClick", "MusicToggle"), ("ButtonClick", "MusicToggle") }, platform.Events);

			// Disabled, it stops listening; enabled again, it listens once, not twice.
			logger.enabled = false;
			toggle.isOn = !toggle.isOn;
			Assert.Equal(2, platform.Events.Count);
			// Enabling twice with a disable in between checks that re-enabling does not add a
			// second listener; the next change moves the count from 2 to 3 and no further.
			logger.enabled = true;
			logger.enabled = false;
			logger.enabled = true;
			toggle.isOn = !toggle.isOn;
			Assert.Equal(3, platform.Events.Count);

			Destroy(go);
		}
	}
}
