/*
 * Runs the notification manager's whole API once against its dummy back end: channel set-up, the
 * permission request, then creating, scheduling, rescheduling and cancelling a notification and
 * cancelling all. The test passes only if none of these calls throws and each result is empty.
 */
using System;
using Notification.Engine;
using Notification.Model;
using UnityEngine;
using Xunit;

namespace Tests.NotificationEngine
{
	public class NotificationTests
	{
		[Fact]
		public void ChannelsAreSetUpAndANotificationIsScheduledAndCancelledThroughTheDummyBackEnd()
		{
			var daily = ScriptableObject.CreateInstance<NotificationChannelData>();
			var news = ScriptableObject.CreateInstance<NotificationChannelData>();
			var manager = NotificationManager.Instance;

			manager.Init(new[] { daily, news });
			manager.AskForPermissionIfNeeded();
			var notification = manager.CreateNotification("Come back", "Your streak waits", "icon_0", "icon_1", "7", data: "streak");
			// Reschedule and cancel take the id Schedule returned, so the calls must run in this
			// order.
			var id = manager.Schedule(notification, daily, DateTime.Now.AddMinutes(2));
			manager.Reschedule(id, notification, daily, DateTime.Now.AddMinutes(5));
			manager.CancelNotification(id);
			manager.CancelAll();

			// The dummy back end shows nothing: no notification object, an empty id, no consent, no last notification.
			Assert.Null(notification);
			Assert.Equal(string.Empty, id);
			Assert.False(manager.HasUserConsent());
			Assert.Null(manager.GetLastNotificationData());
		}
	}
}
