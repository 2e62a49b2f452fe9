/*
 * Builds a log panel with a TextMeshPro text and a scroll view. It checks that Unity log messages
 * show wrapped in colour tags, that the view scrolls to the newest entry, and that copying and
 * clearing work.
 */
using DevConsole;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.DevConsole
{
	public class DevConsoleLogDisplayerTests
	{
		[Fact]
		public void LogsShowInColourScrollToTheNewestAndClear()
		{
			var panel = new GameObject("LogPanel");
			panel.SetActive(false);
			var text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
			text.transform.SetParent(panel.transform, false);
			var scrollRect = new GameObject("Scroll View").AddComponent<ScrollRect>();
			scrollRect.transform.SetParent(panel.transform, false);
			scrollRect.verticalScrollbar = new GameObject("Scrollbar Vertical").AddComponent<Scrollbar>();
			// Starts at the top (1), so the drop to 0 after logging shows the scroll to the newest
			// line.
			scrollRect.verticalScrollbar.value = 1;
			var displayer = panel.AddComponent<DevConsoleLogDisplayer>();
			SerializedFields.Set(displayer, "_text", text);
			SerializedFields.Set(displayer, "_scrollRect", scrollRect);
			panel.SetActive(true);

			Debug.Log("Save loaded");
			Debug.LogError("Save failed");
			Debug.LogWarning("Slow frame");
			// Ten frames give the displayer time to take in the three messages.
			PlayerLoop.RunFrames(10);

			Assert.Contains("<color=#FFFFFF>Save loaded</color>", text.text);
			Assert.Contains("<color=#FF0000>Save failed</color>", text.text);
			// The warning's colour is not pinned, only that its text closes a colour tag.
			Assert.Contains("Slow frame</color>", text.text);
			Assert.Equal(0f, scrollRect.verticalScrollbar.value);

			displayer.CopyLogs();
			Assert.Equal(text.text, GUIUtility.systemCopyBuffer);
			displayer.ClearLogs();
			Assert.Equal("", text.text);

			// Destroy is deferred until the frame ends, so one frame is run to finish tearing down
			// the panel.
			Object.Destroy(panel);
			PlayerLoop.RunFrames(1);
		}
	}
}
