using System.Collections.Generic;
using InputSystemTools.Views;
using TextTools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// Clickable links: TMPLinkSelector on a text finds the &lt;link&gt; under the pointer and raises it,
	/// raises its unselection on the next click, and TMPLinkHighlighter styles the links that share its id.
	/// The text (font size 20) lays out 10-pixel characters from the top-left corner of its 400x100 rect
	/// centred at (0, 0): character i of the first line spans x from -200 + 10 i, y from 30 to 50.
	/// </summary>
	public class LinkSelectorTests : System.IDisposable
	{
		private const string Sentence = "Read the <link=kanji>漢字</link> page, <link=kana,kanji>かな</link>.";
		private readonly GameObject _canvas;

		public LinkSelectorTests()
		{
			InputScene.Reset();
			foreach (var system in Object.FindObjectsOfType<EventSystem>(true))
				Object.DestroyImmediate(system.gameObject);
			foreach (var canvas in Object.FindObjectsOfType<Canvas>(true))
				Object.DestroyImmediate(canvas.gameObject);
			new GameObject("EventSystem").AddComponent<EventSystem>();
			_canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
		}

		public void Dispose()
		{
			Object.Destroy(_canvas);
			InputScene.Clear();
		}

		[Fact]
		public void ClickOnALinkRaisesItAndTheNextClickUnselectsIt()
		{
			var textObject = VirtualKeyboardScene.Child(_canvas, "Lesson");
			((RectTransform)textObject.transform).sizeDelta = new Vector2(400f, 100f);
			var text = textObject.AddComponent<TextMeshProUGUI>();
			text.fontSize = 20;
			text.text = Sentence;
			var selector = textObject.AddComponent<TMPLinkSelector>();
			textObject.AddComponent<TMPLinkHighlighter>();
			var clicked = new List<TMPLinkClickInfo>();
			var unselected = new List<string>();
			selector.OnLinkClicked.Subscribe(clicked.Add);
			selector.OnLinkUnselected.Subscribe(unselected.Add);
			PlayerLoop.RunFrames(1);

			PointerInput.ClickAt(new Vector2(-105f, 40f));
			PlayerLoop.RunFrames(2);

			var link = Assert.Single(clicked);
			Assert.Equal("kanji", link.LinkInfo.GetLinkID());
			Assert.Equal(new Vector2(-110f, 40f), link.Position);
			Assert.Equal(20f, link.Height);
			Assert.Equal(10f, link.Width);
			// Both links holding the id "kanji" are styled as selected.
			Assert.Equal(2, text.text.Split("Selected").Length - 1);

			PointerInput.ClickAt(new Vector2(-195f, 40f));
			PlayerLoop.RunFrames(2);

			Assert.Single(clicked);
			Assert.Contains("kanji", unselected);
			Assert.Equal(Sentence, text.text);
		}
	}
}
