/*
 * Checks that TextAnimator moves the characters inside anim tags and leaves the rest where a plain
 * text would put them. AnimatedText sets the animation library while the object is inactive, then
 * enables it so the animator reads the text with the library already in place. StillQuad lays out
 * the same visible string in a separate text as the reference. Each test runs some frames, then
 * compares one corner of a character's quad between the two texts. Wave and Library are reused by
 * TextFormatterTests.
 */
using System;
using Tests.Tools;
using TextTools;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.TextTools
{
	public class TextAnimationTests
	{
		internal static TextAnimationLibrary Library(params TextAnimationData[] animations)
		{
			var library = ScriptableObject.CreateInstance<TextAnimationLibrary>();
			library.SetValue(animations);
			return library;
		}

		internal static WaveTextAnimation Wave(string key, float durationSec = 0f)
		{
			var wave = ScriptableObject.CreateInstance<WaveTextAnimation>();
			SerializedFields.Set(wave, "_key", key);
			SerializedFields.Set(wave, "_durationSec", durationSec);
			return wave;
		}

		private static ScaleTextAnimation Scale(string key, bool perCharacter)
		{
			var scale = ScriptableObject.CreateInstance<ScaleTextAnimation>();
			SerializedFields.Set(scale, "_key", key);
			SerializedFields.Set(scale, "_perCharacter", perCharacter);
			return scale;
		}

		// A text written in the scene with its animator, which reads the text once enabled.
		private static TextMeshProUGUI AnimatedText(string content, params TextAnimationData[] animations)
		{
			var text = TextScene.PagedText("Animated");
			text.text = content;
			var animator = text.gameObject.AddComponent<TextAnimator>();
			text.gameObject.SetActive(false);
			SerializedFields.Set(animator, "_animationLibrary", Library(animations));
			text.gameObject.SetActive(true);
			return text;
		}

		// Where the character's quad is laid out when nothing moves it.
		private static Vector3[] Quad(TMP_Text text, int characterIndex)
		{
			var info = text.textInfo;
			// vertexIndex points to the first of the character's four vertices in the first mesh.
			var vertexIndex = info.characterInfo[characterIndex].vertexIndex;
			var quad = new Vector3[4];
			Array.Copy(info.meshInfo[0].vertices, vertexIndex, quad, 0, 4);
			return quad;
		}

		private static Vector3[] StillQuad(string content, int characterIndex)
		{
			var reference = TextScene.PagedText("Reference");
			reference.text = content;
			return Quad(reference, characterIndex);
		}

		[Fact]
		public void AnimTagMovesItsCharactersOnlyAndLeavesTheTagOffScreen()
		{
			using var folder = new TempDataFolder();
			var text = AnimatedText("one <anim=wave>two</anim> six", Wave("wave"));

			// The animator strips the tag from the text, so the character indices below count only
			// "one two six".
			Assert.Equal("one two six", text.text);
			PlayerLoop.RunFrames(3);

			for (int i = 0; i < text.textInfo.characterCount; i++)
			{
				if (!text.textInfo.characterInfo[i].isVisible)
					continue;
				// Indices 4 to 6 are the letters of "two"; the spaces at 3 and 7 are invisible and
				// skipped.
				bool inTag = i >= 4 && i <= 6;
				Assert.Equal(!inTag, StillQuad("one two six", i)[0] == Quad(text, i)[0]);
			}
		}

		[Fact]
		public void ScaleAnimationGrowsEachCharacterOutwards()
		{
			using var folder = new TempDataFolder();
			var text = AnimatedText("ab <anim=big>cd</anim>", Scale("big", perCharacter: true));

			PlayerLoop.RunFrames(2);

			// Each corner moves away from the quad's centre to twice its distance: the bottom-left
			// 9 to the left (18 wide), the top-right as far up and to the right.
			var still = StillQuad("ab cd", 3);
			var scaled = Quad(text, 3);
			Assert.Equal(still[0].x - 9f, scaled[0].x, 3);
			Assert.True(scaled[2].x > still[2].x);
			Assert.True(scaled[2].y > still[2].y);
			// The scaled width is at least double the still width, with a small tolerance for
			// float error.
			Assert.True(scaled[2].x - scaled[0].x > 2f * (still[2].x - still[0].x) - 0.001f);
			// Character 0, outside the tag, keeps its place.
			Assert.Equal(StillQuad("ab cd", 0)[0], Quad(text, 0)[0]);
		}

		[Fact]
		public void ScaleAnimationOverAWholeRangeGrowsItFromTheRangeCentre()
		{
			using var folder = new TempDataFolder();
			var text = AnimatedText("ab <anim=big>cd</anim>", Scale("big", perCharacter: false));

			PlayerLoop.RunFrames(2);

			// With one centre for the whole range, which lies between 'c' and 'd', the left corner
			// of 'c' moves further left.
			Assert.True(Quad(text, 3)[0].x < StillQuad("ab cd", 3)[0].x);
			// 'b' is outside the tag and stays put.
			Assert.Equal(StillQuad("ab cd", 1)[0], Quad(text, 1)[0]);
		}

		[Fact]
		public void AnimationWithADurationStopsAfterIt()
		{
			using var folder = new TempDataFolder();
			var text = AnimatedText("<anim=wave>wavy</anim>", Wave("wave", durationSec: 0.5f));

			PlayerLoop.RunFrames(3);
			Assert.NotEqual(StillQuad("wavy", 0)[0], Quad(text, 0)[0]);

			// Thirty more frames run well past the 0.5 s duration, after which the character is
			// back where the reference has it.
			PlayerLoop.RunFrames(30);
			Assert.Equal(StillQuad("wavy", 0)[0], Quad(text, 0)[0]);
		}

		[Fact]
		public void TextAnimationOptionOffKeepsTextStillAndUnknownKeysAreOnlyStripped()
		{
			using var folder = new TempDataFolder();
			// The option is shared, so finally turns it back off and later tests animate again.
			TextAnimationOptions.Instance.TextAnimationDisabled.Value = true;
			try
			{
				var text = AnimatedText("<anim=wave>calm</anim>", Wave("wave"));
				PlayerLoop.RunFrames(3);
				Assert.Equal(StillQuad("calm", 0)[0], Quad(text, 0)[0]);
			}
			finally
			{
				TextAnimationOptions.Instance.TextAnimationDisabled.Value = false;
			}

			// A key missing from the library is removed from the text but moves nothing.
			var unknown = AnimatedText("<anim=nothing>calm</anim>", Wave("wave"));
			PlayerLoop.RunFrames(3);
			Assert.Equal("calm", unknown.text);
			Assert.Equal(StillQuad("calm", 0)[0], Quad(unknown, 0)[0]);
		}
	}
}
