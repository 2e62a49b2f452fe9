/*
 * Tests BasicText's setters on a paged TMP text, and the tap behaviour of TextTyper and its touch
 * finisher. The typer tests add an EventSystem so that PointerInput clicks reach the text. They
 * also run frames after Type, so typing is under way before the tap.
 */
using Tests.Tools;
using TextTools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.TextTools
{
	public class BasicTextTests
	{
		[Fact]
		public void BasicTextSetsTextColourStyleSizeAndPosition()
		{
			var text = TextScene.PagedText();
			// Overflow keeps the whole text on one page; the red set before BasicText is added is
			// what ResetColorToDefault later restores.
			text.overflowMode = TextOverflowModes.Overflow;
			text.color = Color.red;
			var view = text.gameObject.AddComponent<BasicText>();

			view.SetText("Score");
			view.SetColor(Color.green);
			view.SetBold(true);
			view.SetFontSize(20);
			view.SetLocalPosition(new Vector2(5f, 7f));

			Assert.Equal("Score", TextScene.Shown(text));
			Assert.Equal(Color.green, text.color);
			// The vertex colour is checked as well, so the colour has to reach the built mesh and
			// not only the property.
			Assert.Equal((Color32)Color.green, text.textInfo.meshInfo[0].colors32[0]);
			Assert.Equal(FontStyles.Bold, text.fontStyle);
			Assert.Equal(20f, text.fontSize);
			Assert.Equal(new Vector3(5f, 7f, 0f), text.transform.localPosition);

			view.ResetColorToDefault();
			view.SetBold(false);

			Assert.Equal(Color.red, text.color);
			Assert.Equal(FontStyles.Normal, text.fontStyle);
		}

		[Fact]
		public void TapOnTheTextFinishesTypingThenTurnsThePage()
		{
			using var folder = new TempDataFolder();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var text = TextScene.PagedText();
			var typer = text.gameObject.AddComponent<TextTyper>();
			typer.Type("One two three four five six seven");
			PlayerLoop.RunFrames(3);

			PointerInput.Click(text.gameObject);

			Assert.False(typer.IsTyping);
			// The first tap shows the whole first page at once: "One two three four" is 18
			// characters, and adding "five" would pass 20. Spaces are not drawn, so Shown runs the
			// words together.
			Assert.Equal("Onetwothreefour", TextScene.Shown(text));

			PointerInput.Click(text.gameObject);

			Assert.True(typer.IsTyping);
			// The second tap turns to page 2 and starts typing again.
			Assert.Equal(2, text.pageToDisplay);
		}

		[Fact]
		public void TouchFinisherShowsWhileTypingAndATapOnItFinishes()
		{
			using var folder = new TempDataFolder();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var text = TextScene.PagedText();
			var typer = text.gameObject.AddComponent<TextTyper>();
			var overlay = new GameObject("TapOverlay", typeof(RectTransform));
			overlay.SetActive(false);
			var finisher = overlay.AddComponent(typeof(TextTyper).Assembly.GetType("TextTools.TextTypingTouchFinisher"));
			SerializedFields.Set(finisher, "_typer", typer);
			overlay.SetActive(true);
			PlayerLoop.RunFrames(1);
			// With nothing typing, the overlay hides itself once it starts.
			Assert.False(overlay.activeSelf);

			typer.Type("Hello world");
			Assert.True(overlay.activeSelf);
			PlayerLoop.RunFrames(2);
			PointerInput.Click(overlay);

			Assert.False(typer.IsTyping);
			Assert.True(typer.IsFullyTyped);
			Assert.Equal("Helloworld", TextScene.Shown(text));
			Assert.False(overlay.activeSelf);
		}
	}
}
