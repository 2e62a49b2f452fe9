using System.Collections.Generic;
using Tests.Tools;
using TextTools;
using TMPro;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.TextTools
{
	public class TextTyperTests
	{
		// A typer as the dialogue boxes hold it: the text, its typer and its inline animator.
		private static (TextMeshProUGUI text, TextTyper typer) Typer(TextSpeedOptions.Speed speed = TextSpeedOptions.Speed.Medium)
		{
			// TextSpeed is one shared option for every typer, so each test sets it before the
			// typer is made.
			TextSpeedOptions.Instance.TextSpeed.Value = (int)speed;
			var text = TextScene.PagedText("Dialogue");
			var typer = text.gameObject.AddComponent<TextTyper>();
			var animator = text.gameObject.AddComponent<TextAnimator>();
			SerializedFields.Set(animator, "_animationLibrary", TextAnimationTests.Library(TextAnimationTests.Wave("wave")));
			return (text, typer);
		}

		[Fact]
		public void TyperTypesPageByPageAndStopsAtPauses()
		{
			using var folder = new TempDataFolder();
			// Slow: one character every two frames, so the typer reaches each character in turn.
			var (text, typer) = Typer(TextSpeedOptions.Speed.Slow);
			var pagesTyped = new List<int>();
			int fullTextTyped = 0;
			typer.OnPageTyped.Subscribe(pagesTyped.Add);
			typer.OnFullTextTyped.Subscribe(_ => fullTextTyped++);

			typer.Type("One two three<pause> four five six seven");

			// The pause tag is stripped from what TMP lays out but kept in TextProperty, where the
			// typer finds it.
			Assert.Equal("One two three four five six seven", text.text);
			Assert.Equal("One two three<pause> four five six seven", typer.TextProperty.Value);
			PlayerLoop.RunFrames(6);
			Assert.True(typer.IsTyping);
			Assert.StartsWith("On", TextScene.Shown(text));
			// Slow types one character every two frames, so 6 frames reach about 3 characters;
			// fewer than 6 proves typing is gradual.
			Assert.True(TextScene.Shown(text).Length < 6);

			Assert.True(TextScene.RunFramesUntil(() => typer.IsTypingPaused.Value));
			Assert.Equal("Onetwothree", TextScene.Shown(text));
			// The pause outlasts 15 frames yet ends by itself, since nothing is called before the
			// next wait succeeds.
			PlayerLoop.RunFrames(15);
			Assert.True(typer.IsTypingPaused.Value);
			Assert.Equal("Onetwothree", TextScene.Shown(text));

			Assert.True(TextScene.RunFramesUntil(() => !typer.IsTyping));
			// Page 1 holds "One two three four" (18 of 20 characters); "five" would not fit, so
			// typing stops at the page end.
			Assert.Equal("Onetwothreefour", TextScene.Shown(text));
			Assert.Equal(new[] { 1 }, pagesTyped);
			// OnFullTextTyped waits for the last page; the end of page 1 does not raise it.
			Assert.Equal(0, fullTextTyped);
			Assert.False(typer.IsLastPage);

			// With page 1 fully typed, this call moves to page 2 and starts typing it.
			typer.FinishTypeOrGoToNextPage();

			Assert.True(typer.IsTyping);
			Assert.Equal(2, text.pageToDisplay);
			Assert.True(TextScene.RunFramesUntil(() => !typer.IsTyping));
			Assert.Equal("fivesixseven", TextScene.Shown(text));
			Assert.Equal(new[] { 1, 2 }, pagesTyped);
			Assert.Equal(1, fullTextTyped);
			Assert.True(typer.IsFullyTyped);
			Assert.True(typer.IsLastPage);

			// On the last, fully typed page the call changes nothing: no page event and the same
			// characters after 5 frames.
			typer.FinishTypeOrGoToNextPage();
			PlayerLoop.RunFrames(5);
			Assert.Equal(new[] { 1, 2 }, pagesTyped);
			Assert.Equal("fivesixseven", TextScene.Shown(text));
		}

		[Fact]
		public void ATextOfMoreThanTenPagesIsTypedToItsLastPage()
		{
			using var folder = new TempDataFolder();
			var (text, typer) = Typer(TextSpeedOptions.Speed.Fast);
			// Twelve words of 15 letters: one page each.
			typer.Type(string.Join(" ", System.Linq.Enumerable.Repeat("abcdefghijklmno", 12)), startFromLastPage: true);

			Assert.True(TextScene.RunFramesUntil(() => !typer.IsTyping));
			// startFromLastPage begins on the last page, and a page number in two digits still
			// comes out right.
			Assert.Equal(12, text.pageToDisplay);
			Assert.True(typer.IsFullyTyped);
		}

		[Fact]
		public void TypingCanBeFinishedEarly()
		{
			using var folder = new TempDataFolder();
			var (text, typer) = Typer();
			int fullTextTyped = 0;
			typer.OnFullTextTyped.Subscribe(_ => fullTextTyped++);

			typer.Type("Hello world");
			PlayerLoop.RunFrames(3);
			Assert.True(typer.IsTyping);
			// After 3 frames at Medium not all ten letters are shown, so the call below is what
			// finishes the text.
			Assert.NotEqual("Helloworld", TextScene.Shown(text));

			// Finishing early shows the whole page within the call and raises OnFullTextTyped
			// once; later frames do not raise it again.
			typer.FinishTypeOrGoToNextPage();

			Assert.False(typer.IsTyping);
			Assert.Equal("Helloworld", TextScene.Shown(text));
			Assert.Equal(1, fullTextTyped);
			PlayerLoop.RunFrames(30);
			Assert.Equal(1, fullTextTyped);
			Assert.Equal("Helloworld", TextScene.Shown(text));
		}

		[Fact]
		public void TyperGoesBackToThePreviousPageWholeAndNotBeforeTheFirst()
		{
			using var folder = new TempDataFolder();
			var (text, typer) = Typer();
			// skipAnimation shows page 1 whole within two frames, without typing it character by
			// character.
			typer.Type("One two three four five six seven", skipAnimation: true);
			PlayerLoop.RunFrames(2);
			Assert.Equal("Onetwothreefour", TextScene.Shown(text));
			typer.FinishTypeOrGoToNextPage();
			Assert.True(TextScene.RunFramesUntil(() => typer.IsFullyTyped));

			// Going back shows the previous page whole rather than retyping it; on the first page
			// the call returns false.
			Assert.True(typer.ReturnToPreviousPage());

			Assert.True(typer.IsFirstPage);
			Assert.False(typer.IsTyping);
			Assert.Equal("Onetwothreefour", TextScene.Shown(text));
			Assert.False(typer.ReturnToPreviousPage());
		}

		[Fact]
		public void TextSpeedOptionSetsHowFastTheTyperTypes()
		{
			using var folder = new TempDataFolder();
			int FramesToType(TextSpeedOptions.Speed speed)
			{
				var (_, typer) = Typer(speed);
				typer.Type("Twenty letters here");
				int frames = 0;
				// The frame on which typing starts is not counted.
				PlayerLoop.RunFrame();
				while (typer.IsTyping && frames < 300)
				{
					PlayerLoop.RunFrame();
					frames++;
				}
				return frames;
			}

			int slow = FramesToType(TextSpeedOptions.Speed.Slow);
			int fast = FramesToType(TextSpeedOptions.Speed.Fast);
			// Medium is put back because the option is shared by every test.
			TextSpeedOptions.Instance.TextSpeed.Value = (int)TextSpeedOptions.Speed.Medium;

			// 17 letters: 0.05 s / 0.75 each (about 34 frames) against 0.05 s / 3 (about 9 frames).
			Assert.InRange(slow, 30, 45);
			Assert.InRange(fast, 5, 14);
		}

		[Fact]
		public void EmptyTextIsTypedAtOnce()
		{
			using var folder = new TempDataFolder();
			var (text, typer) = Typer();
			int fullTextTyped = 0;
			typer.OnFullTextTyped.Subscribe(_ => fullTextTyped++);

			// Empty text counts as typed within Type itself, with no frame run.
			typer.Type("");

			Assert.Equal(1, fullTextTyped);
			Assert.False(typer.IsTyping);
			Assert.Equal("", text.text);
		}
	}
}
