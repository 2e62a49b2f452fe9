using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Tools
{
	/// <summary>
	/// Helpers on strings used across the tools: null checks, rich-text color, URL escaping, placeholder replacement.
	/// </summary>
	public static class StringExtensions
	{
		#region public methods

		public static bool IsNullOrEmpty(this string str)
			=> string.IsNullOrEmpty(str);

		/// <summary>
		/// Returns a new string holding the same characters in a random order.
		/// </summary>
		public static string Shuffle(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			char[] chars = str.ToCharArray();
			chars.Shuffle();
			return new string(chars);
		}

		/// <summary>
		/// Wraps the text in a rich-text color tag, e.g. "red" or "#FF0000".
		/// </summary>
		public static string ToColor(this string str, string color)
			=> $"<color={color}>{str}</color>";

		/// <summary>
		/// Escapes the text for a URL part; spaces become %20, not +, so mail clients read them back as spaces.
		/// </summary>
		public static string ToEscapeURL(this string str)
			=> string.IsNullOrEmpty(str) ? "" : Uri.EscapeDataString(str);

		/// <summary>
		/// Replaces each search value by its replacement, in the given order. Empty search values are skipped.
		/// </summary>
		public static string Replace(this string str, params (string searchValue, string replaceValue)[] values)
		{
			if (str == null || values == null)
				return str;
			var builder = new StringBuilder(str);
			foreach ((string searchValue, string replaceValue) in values)
			{
				if (string.IsNullOrEmpty(searchValue))
					continue;
				builder.Replace(searchValue, replaceValue ?? "");
			}
			return builder.ToString();
		}

		/// <summary>
		/// The text without its rich-text tags (every "<...>"), e.g. "<b>Hi</b>" gives "Hi".
		/// </summary>
		public static string WithoutBBCode(this string str)
			=> string.IsNullOrEmpty(str) ? str : Regex.Replace(str, "<[^<>]*>", "");

		/// <summary>
		/// The text without its zero-width spaces (U+200B), which text fields may put in.
		/// </summary>
		public static string RemoveZeroWidthSpace(this string str)
			=> string.IsNullOrEmpty(str) ? str : str.Replace("\u200B", "");

		/// <summary>
		/// One "@" between a name and a dotted domain, no spaces, e.g. "ada@mail.com"; null or empty is not one.
		/// </summary>
		public static bool IsEmailAddress(this string str)
			=> !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

		/// <summary>
		/// True when a character is neither a letter, a digit nor a space, e.g. "!" or "#".
		/// </summary>
		public static bool ContainsAtLeastOneSpecialCharacter(this string str)
			=> !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"[^\p{L}\p{N}\s]");

		#endregion

		public static string RemoveAllWhiteSpace(this string str) => new string(str.Where(c => !char.IsWhiteSpace(c)).ToArray());

		/// <summary>
		/// Marks a part of a text with a tag, as "[note]...[/note]".
		/// </summary>
		public static string BetweenBrakets(this string str, string tag) => $"[{tag}]{str}[/{tag}]";

		/// <summary>
		/// Drops the tag's marks and keeps what they held.
		/// </summary>
		public static string WithoutBrakets(this string str, string tag) => str.Replace($"[{tag}]", "").Replace($"[/{tag}]", "");

		/// <summary>
		/// Drops the tag's marks with what they held.
		/// </summary>
		public static string WithoutTextInBrakets(this string str, string tag) =>
			Regex.Replace(str, $@"\[{Regex.Escape(tag)}\].*?\[/{Regex.Escape(tag)}\]", "", RegexOptions.Singleline);
	}
}
