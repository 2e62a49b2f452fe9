/*
 * Extension methods that build, strip or rewrite TextMeshPro rich-text tags in strings.
 * ReplaceStyles expands style tags into their style-sheet definitions by scanning the string one
 * character at a time. The other methods wrap a string in one tag, or remove tags with non-greedy
 * regexes that pair each opening tag with the nearest following closing tag and do not match
 * across line breaks.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TMP_LinkInfo = TMPro.TMP_LinkInfo;
using TMP_Style = TMPro.TMP_Style;
using TMP_StyleSheet = TMPro.TMP_StyleSheet;
using TMP_Text = TMPro.TMP_Text;
using TMP_TextElement = TMPro.TMP_TextElement;
using TMP_Settings = TMPro.TMP_Settings;

namespace TextTools
{
	public static class StringExtensions
	{
		#region Styles
		
		/// <summary>
		/// A null sheet falls back to the default style sheet from the TMP settings.
		/// </summary>
		public static string ReplaceStyles(this string str, TMP_StyleSheet styleSheet = null)
		{
			if (styleSheet == null)
				styleSheet = TMP_Settings.defaultStyleSheet;

			var result = new StringBuilder();

			// isTag is true between '<' and '>', tag collects the text of the current tag, and
			// style holds the most recently opened style, so its closing definition can be written
			// at </style>.
			var isOpeningStyleTag = false;
			var isTag = false;
			TMP_Style style = null;
			var tag = "";

			foreach (var chr in str)
			{
				if (chr == '<')
				{
					// There is no continue here, so the '<' falls through to the isTag branch
					// below and starts the tag text.
					isTag = true;
					tag = "";
				}
				else if (chr == '>')
				{
					tag += chr;

					isTag = false;

					// Only tags whose text began with "<style=" reach this branch.
					if (isOpeningStyleTag)
					{
						// For "<style=Title>", the regex leaves "Title", which is looked up in the
						// sheet. With an unknown name, nothing is written for the tag.
						var styleName = Regex.Replace(tag, @"<style=(.*?)>", "$1");

						style = styleSheet.GetStyle(styleName);

						if (style != null)
							result.Append(style.styleOpeningDefinition);

						isOpeningStyleTag = false;
						continue;
					}

					// Only the most recently opened style is remembered, so a </style> that comes
					// after that style has closed, or after an unknown name, writes nothing.
					if (tag == "</style>")
					{
						if (style == null)
							continue;

						result.Append(style.styleClosingDefinition);
						style = null;
					}
					else
					{
						// Any other tag is copied through unchanged, angle brackets included.
						result.Append(tag);
					}
					continue;
				}

				if (isTag)
				{
					tag += chr;
					// Once the text reads exactly "<style=", the tag is marked as an opening style
					// tag, and the name keeps accumulating until '>'.
					if (tag == "<style=") isOpeningStyleTag = true;
				}
				else
				{
					result.Append(chr);
				}
			}

			// Text after a '<' that never meets a '>' stays in tag and is not part of the result.
			return result.ToString();
		}

		#endregion


		#region Non tmp extensions

		public static string Bold(this string str)
		{
			return "<b>" + str + "</b>";
		}

		public static string Italic(this string str)
		{
			return "<i>" + str + "</i>";
		}

		/// <summary>
		/// Counts "&lt;br&gt;" tags, ignoring case, rather than newline characters; for example,
		/// "a&lt;BR&gt;b&lt;br&gt;" gives 2, and null or empty gives 0.
		/// </summary>
		public static int GetNewLineNumber(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return 0;

			var count = 0;

			var index = 0;

			const string tag = "<br>";

			while ((index = str.IndexOf(tag, index, StringComparison.OrdinalIgnoreCase)) != -1)
			{
				count++;
				// Moving past the match keeps the same tag from being counted twice.
				index += tag.Length;
			}

			return count;
		}

		#endregion

		#region Tags extensions

		public static string VOffset(this string str, float em)
		{
			// Invariant culture keeps the decimal separator a dot, so 0.5 gives "<voffset=0.5em>"
			// whatever the locale.
			return "<voffset=" + em.ToString(CultureInfo.InvariantCulture) + "em>" + str + "</voffset>";
		}

		public static string Size(this string str, float prc)
		{
			// The fraction becomes a whole percent, truncated: 0.756 gives "<size=75%>".
			return $"<size={(int)(100f * prc)}%>{str}</size>";
		}

		public static string Space(this string str, float em, bool before)
		{
			var space = "<space=" + em.ToString(CultureInfo.InvariantCulture) + "em>";

			if (before)
				return space + str;

			return str + space;
		}

		public static bool IsEmoji(this string str)
		{
			// Checks only the prefix, so a string with text before the sprite tag does not count.
			return str.StartsWith("<sprite");
		}

		private static string ConvertAlphaToHexidecimal(float alpha)
			=> ((byte)(alpha * 255f)).ToString("X2");

		public static string Alpha(this string str, float prc)
		{
			// No closing tag is added, so the alpha also applies to any text that follows.
			return "<alpha=#" + ConvertAlphaToHexidecimal(prc) + ">" + str;
		}

		public static string Strikethrough(this string str)
		{
			return $"<s>{str}</s>";
		}

		public static string NonBreaking(this string str)
		{
			return "<nobr>" + str + "</nobr><size=0%> </size>";
		}

		public static string Color(this string str, Color color)
		{
			// Only RGB is written; the color's alpha is not.
			return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + str + "</color>";
		}

		public static string Underline(this string str)
		{
			return "<u>" + str + "</u>";
		}

		public static string Underline(this string str, Color color)
		{
			return "<u=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + str + "</u>";
		}

		public static string UnderlineWithColor(this string str, Color color)
		{
			return "<u color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + str + "</u>";
		}

		public static string Link(this string str, string linkId)
		{
			return "<link=" + linkId + ">" + str + "</link>";
		}

		public static string RemoveAllLinks(this string str)
		{
			// Keeps each link's inner text and removes the tags around it.
			return Regex.Replace(str, "<link=.*?>(.*?)</link>", "$1");
		}

		public static string ReplaceLinkId(this string str, string newId)
		{
			// Rewrites the id of every opening link tag in the string; closing tags are left as
			// they are.
			return Regex.Replace(str, "<link=(.+?)>", "<link=" + newId + ">");
		}

		#endregion

		#region Style Tags

		/// <summary>
		/// Prevent from typos
		/// </summary>
		public static string WithStyle(this string str, Enum textStyle)
		{
			// Enum.ToString gives the member name, so style names in the sheet must match the enum
			// member names exactly.
			return str.WithStyle(textStyle.ToString());
		}

		public static string WithStyle(this string str, string textStyle)
		{
			return "<style=" + textStyle + ">" + str + "</style>";
		}

		public static string RemoveStyle(this string str, string textStyle)
		{
			// Removes only wrappers with exactly this style name and keeps their inner text.
			return Regex.Replace(str, "<style=" + textStyle + ">(.*?)</style>", "$1");
		}

		/// <summary>
		/// Prevent from typos
		/// </summary>
		public static string RemoveStyle(this string str, Enum textStyle)
		{
			return str.RemoveStyle(textStyle.ToString());
		}

		public static string RemoveAllColors(this string str)
		{
			return Regex.Replace(str, "<color=.*?>(.*?)</color>", "$1");
		}

		public static string RemoveAllStyles(this string str)
		{
			return Regex.Replace(str, "<style=.*?>(.*?)</style>", "$1");
		}

		#endregion

		public static bool IsEmpty(this TMP_LinkInfo linkInfo)
		{
			// A default TMP_LinkInfo has no text component, which marks it as "no link".
			return linkInfo.textComponent == null;
		}

		public static string AppendSprite(this string text, string sprite, Color color)
		{
			return text + SpriteUtils.GetSprite(sprite, color);
		}

		public static string AppendSprite(this string text, string sprite)
		{
			return text.AppendSprite(sprite, UnityEngine.Color.white);
		}

		public static string PrependSprite(this string text, string sprite, Color color)
		{
			return SpriteUtils.GetSprite(sprite, color) + text;
		}

		public static string SetAlignment(this string text, TextAlignment alignment)
		{
			// Uses the lower-cased member name, so Center gives <align="center">.
			return $"<align=\"{alignment.ToString().ToLower()}\">{text}</align>";
		}

		public static string Center(this string text)
		{
			return text.SetAlignment(TextAlignment.Center);
		}

		public static string Left(this string text)
		{
			return text.SetAlignment(TextAlignment.Left);
		}

		public static string Right(this string text)
		{
			return text.SetAlignment(TextAlignment.Right);
		}

		public static string Justified(this string text)
		{
			return text.SetAlignment(TextAlignment.Justified);
		}
	}
}
