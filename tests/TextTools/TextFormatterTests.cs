/*
 * Tests the TextFormatter assets that a GameText runs over its content. Formatter creates a
 * formatter by type name, because those types are non-public, and sets its serialized fields.
 * Formatted puts the formatters into a GameText's _formatters, so its string conversion applies
 * them in array order. Results are checked both as strings and as what a TMP text draws.
 */
using System;
using System.Collections.Generic;
using Tests.Tools;
using TextTools;
using TMPro;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.TextTools
{
	public class TextFormatterTests
	{
		private static TextFormatter Formatter(string typeName, params (string field, object value)[] fields)
		{
			var type = typeof(TextTyper).Assembly.GetType("TextTools." + typeName);
			// CreateInstance with a Type returns a ScriptableObject, which is cast to the
			// TextFormatter base that the tests call.
			var formatter = (TextFormatter)ScriptableObject.CreateInstance(type);
			foreach (var (field, value) in fields)
				SerializedFields.Set(formatter, field, value);
			return formatter;
		}

		private static TMP_StyleSheet StyleSheet(string name, string opening, string closing)
		{
			var style = new TMP_Style();
			SerializedFields.Set(style, "m_Name", name);
			SerializedFields.Set(style, "m_OpeningDefinition", opening);
			SerializedFields.Set(style, "m_ClosingDefinition", closing);
			var sheet = ScriptableObject.CreateInstance<TMP_StyleSheet>();
			SerializedFields.Set(sheet, "m_StyleList", new List<TMP_Style> { style });
			return sheet;
		}

		private static GameText Formatted(string content, params TextFormatter[] formatters)
		{
			var gameText = GameText.FromText(content);
			SerializedFields.Set(gameText, "_formatters", formatters);
			return gameText;
		}

		[Fact]
		public void AnimationFormatterOfAGameTextMakesTheTypedTextMove()
		{
			using var folder = new TempDataFolder();
			var wave = TextAnimationTests.Wave("wave");
			var gameText = Formatted("Hi", Formatter("TextAnimationFormatter", ("_animation", wave)));
			var text = TextScene.PagedText();
			var typer = text.gameObject.AddComponent<TextTyper>();
			var animator = text.gameObject.AddComponent<TextAnimator>();
			SerializedFields.Set(animator, "_animationLibrary", TextAnimationTests.Library(wave));
			var still = TextScene.PagedText("Still");
			still.text = "Hi";

			typer.Type(gameText);
			// Typing takes frames at the typer's speed, so frames run until it is done, and one
			// more frame lets the animator move the vertices.
			TextScene.RunFramesUntil(() => typer.IsFullyTyped);
			PlayerLoop.RunFrames(1);

			// The GameText's string carries the anim tag, while the TMP text shows it stripped.
			Assert.Equal("<anim=wave>Hi</anim>", (string)gameText);
			Assert.Equal("Hi", text.text);
			Assert.Equal("Hi", TextScene.Shown(text));
			Assert.NotEqual(still.textInfo.meshInfo[0].vertices[0], text.textInfo.meshInfo[0].vertices[0]);
		}

		[Fact]
		public void StyleFormatterWrapsInItsStyleAfterRemovingOthers()
		{
			var sheet = StyleSheet("Title", "<b><size=120%>", "</size></b>");
			var restyle = Formatter("StyleTextFormatter", ("_style", "Title"), ("_removeAllPreviousStyles", true));
			var addStyle = Formatter("StyleTextFormatter", ("_style", "Title"), ("_removeAllPreviousStyles", false));

			Assert.Equal("<style=Title>Hello</style>", Formatted("<style=Old>Hello</style>", restyle).ToString());
			Assert.Equal("<style=Title><style=Old>Hello</style></style>", Formatted("<style=Old>Hello</style>", addStyle).ToString());
			// ReplaceStyles expands the style tag into the sheet's opening and closing
			// definitions.
			Assert.Equal("<b><size=120%>Hello</size></b>", Formatted("Hello", restyle).ToString().ReplaceStyles(sheet));

			var text = TextScene.PagedText();
			text.styleSheet = sheet;
			text.text = Formatted("Hello", restyle);
			// The GameText is assigned through its conversion to string, and with the style sheet
			// set, only the word is drawn.
			Assert.Equal("Hello", TextScene.Shown(text));
		}

		[Fact]
		public void RemoveAllStylesFormatterLeavesPlainText()
		{
			var formatter = Formatter("RemoveAllStylesTextFormatter");

			Assert.Equal("Bold and red", Formatted("<b>Bold</b> and <color=red>red</color>", formatter).ToString());
			Assert.Equal("", formatter.ProcessString(""));
		}

		[Fact]
		public void EmojiFormatterAppendsASpriteShownAfterTheText()
		{
			var formatter = Formatter("AppendEmojiTextFormatter", ("_emojiName", "star"), ("_size", 0.8f),
				("_verticalOffset", 0.25f), ("_spacing", 0.5f));

			var formatted = Formatted("Well done", formatter).ToString();

			Assert.Equal("Well done<voffset=0.25em><size=80%><space=0.5em><sprite name=\"star\"></size></voffset>", formatted);
			var text = TextScene.PagedText();
			text.overflowMode = TextOverflowModes.Overflow;
			text.text = formatted;
			// Spaces are not drawn, and the sprite appears as the last character, after the text.
			Assert.Equal("Welldone\uE000", TextScene.Shown(text));
		}

		[Fact]
		public void FormattersRunInTheirOrder()
		{
			var wave = TextAnimationTests.Wave("wave");
			var gameText = Formatted("<b>Hi</b>", Formatter("RemoveAllStylesTextFormatter"),
				Formatter("TextAnimationFormatter", ("_animation", wave)));

			// Style removal runs first, so the result is the bare word inside the anim tag.
			Assert.Equal("<anim=wave>Hi</anim>", gameText.ToString());
		}
	}
}
