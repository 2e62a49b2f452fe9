/*
 * Checks that, on the desktop test player, the notification components do nothing visible at
 * launch. The initializer logs no error, whether it has channels or none. The local notification
 * logger records no opened-notification analytics event through start, pause, resume and focus.
 * LoggedProblems collects every error, exception and assert the engine logs from these messages,
 * so a throw in them fails the test.
 */
using System.Linq;
using Notification.Model;
using Notification.View;
using Tests.Analytics;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.NotificationView
{
	/// <summary>
	/// 017 on a desktop player: the set-up at launch is for mobile builds only, and no notification ever opened the app.
	/// </summary>
	public class NotificationViewTests
	{
		[Fact]
		public void OnADesktopPlayerTheInitializerLeavesTheChannelsAlone()
		{
			using var problems = new LoggedProblems();
			var withChannels = new GameObject("Notifications");
			withChannels.SetActive(false);
			var initializer = withChannels.AddComponent<NotificationInitializer>();
			SerializedFields.Set(initializer, "_channels", new[] { ScriptableObject.CreateInstance<NotificationChannelData>() });
			withChannels.SetActive(true);
			// Left empty in the scene: NotificationManager.Init would throw on it, were it called.
			var withoutChannels = new GameObject("Notifications (none)");
			withoutChannels.AddComponent<NotificationInitializer>();

			PlayerLoop.RunFrames(1);

			// Confirms the run is on a non-mobile player, the case both initializers were checked
			// under.
			Assert.False(Utils.IsMobilePlateform(false));
			Assert.Empty(problems.Lines);
			Object.Destroy(withChannels);
			Object.Destroy(withoutChannels);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void WithoutALastNotificationNothingIsLoggedAtStartNorOnResume()
		{
			using var problems = new LoggedProblems();
			var platform = RecordingAnalyticsPlatform.Install();
			var go = new GameObject("NotificationLogger");
			// The logger type is internal, so it is added by name; passing true makes GetType
			// throw if the type is not found.
			go.AddComponent(typeof(NotificationInitializer).Assembly.GetType("Notification.View.LocalNotificationLogger", true));

			PlayerLoop.RunFrames(1);
			// Pause, then resume, then focus are sent to every object, as the engine does when the
			// app is left and returned to.
			PlayerLoop.Broadcast("OnApplicationPause", true);
			PlayerLoop.Broadcast("OnApplicationPause", false);
			PlayerLoop.Broadcast("OnApplicationFocus", true);
			PlayerLoop.RunFrames(2);

			Assert.DoesNotContain(platform.Events, e => e.Name == "LocalNotificationOpened");
			Assert.Empty(problems.Lines);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
