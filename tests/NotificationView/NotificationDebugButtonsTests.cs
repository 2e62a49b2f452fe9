using Notification.Engine;
using Notification.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.NotificationView
{
	/// <summary>
	/// 053's debug buttons: a click schedules a test notification, or cancels them all, through the dummy back end.
	/// </summary>
	public class NotificationDebugButtonsTests
	{
		private static GameObject NewButton(string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.AddComponent<Button>();
			return go;
		}

		[Fact]
		public void SendButtonSchedulesItsNotificationOnTheChannelAndCancelButtonCancelsAll()
		{
			using var problems = new LoggedProblems();
			var channel = ScriptableObject.CreateInstance<NotificationChannelData>();
			NotificationManager.Instance.Init(new[] { channel });
			var sendGo = NewButton("Send test notification");
			var send = sendGo.AddComponent<SendNotificationButton>();
			SerializedFields.Set(send, "_title", "Test");
			SerializedFields.Set(send, "_text", "A test notification");
			SerializedFields.Set(send, "_smallIcon", "icon_0");
			SerializedFields.Set(send, "_largeIcon", "icon_1");
			SerializedFields.Set(send, "_channel", channel);
			var cancelGo = NewButton("Cancel all notifications");
			cancelGo.AddComponent<CancelAllNotificationButton>();
			PlayerLoop.RunFrames(1);

			PointerInput.Click(sendGo);
			PointerInput.Click(cancelGo);
			PlayerLoop.RunFrames(1);

			// The dummy back end keeps nothing: no error, and no notification ever opened the app.
			Assert.Empty(problems.Lines);
			Assert.Null(NotificationManager.Instance.GetLastNotificationData());
			Object.Destroy(sendGo);
			Object.Destroy(cancelGo);
			PlayerLoop.RunFrames(1);
		}
	}
}
