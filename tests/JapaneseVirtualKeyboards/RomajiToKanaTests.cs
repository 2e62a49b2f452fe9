/*
 * Each test puts a TMP_InputField and an InputFieldRomajiToKanaConverter on one object, changes
 * the field's text and checks what the converter leaves in it.
 */
using Japanese.VirtualKeyboards;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.JapaneseVirtualKeyboards
{
	/// <summary>
	/// Romaji typed into an input field becomes kana as it is typed, in the converter's mode.
	/// </summary>
	public class RomajiToKanaTests
	{
		private static (GameObject go, TMP_InputField field, InputFieldRomajiToKanaConverter converter) NewField()
		{
			var go = new GameObject("Answer");
			var field = go.AddComponent<TMP_InputField>();
			var converter = go.AddComponent<InputFieldRomajiToKanaConverter>();
			return (go, field, converter);
		}

		/// <summary>
		/// Appends one character at a time, so the converter sees each change as a typed key rather
		/// than one pasted string.
		/// </summary>
		private static void Type(TMP_InputField field, string text)
		{
			foreach (var c in text)
				field.text += c;
		}

		[Fact]
		public void TypedRomajiBecomesHiraganaAsItIsTyped()
		{
			var (go, field, _) = NewField();

			Type(field, "n");
			// A lone n is kept, as it may still start a syllable.
			Assert.Equal("n", field.text);
			Type(field, "ihongo");
			// n and i become に, h and o become ほ, the n before g becomes ん, then g and o become ご.
			Assert.Equal("にほんご", field.text);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ModeChoosesKatakanaOrNoConversion()
		{
			var (go, field, converter) = NewField();
			converter.SetMode(InputFieldRomajiToKanaConverter.Mode.Katakana);
			Type(field, "kyanpu");
			Assert.Equal("キャンプ", field.text);

			converter.SetMode(InputFieldRomajiToKanaConverter.Mode.None);
			// ResetInput is expected to clear the field: the whole text afterwards is only what is
			// typed next.
			converter.ResetInput();
			Type(field, "kana");
			Assert.Equal("kana", field.text);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void KanaTextIsKeptAsItIs()
		{
			var (go, field, _) = NewField();
			field.text = "カタカナ";
			Assert.Equal("カタカナ", field.text);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
