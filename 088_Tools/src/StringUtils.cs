using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using UnityEngine;

namespace Tools
{
	public static class StringUtils
	{
		/// <summary>
		/// Returns the Levenshtein edit distance, for example 3 for "kitten" and "sitting", not an
		/// index.
		/// </summary>
		public static int GetStringDifferenceIndex([NotNull] this string a, [NotNull] string b)
		{
			// If either string is empty, the distance is the length of the other one.
			if (string.IsNullOrEmpty(a))
				return b?.Length ?? 0;

			if (string.IsNullOrEmpty(b))
				return a.Length;

			// Create a 2D array to store the distance values
			int[,] distance = new int[a.Length + 1, b.Length + 1];

			// Initialize the first row and column of the array
			for (int i = 0; i <= a.Length; i++)
			{
				distance[i, 0] = i;
			}

			for (int j = 0; j <= b.Length; j++)
			{
				distance[0, j] = j;
			}

			// Calculate the Levenshtein distance between the two strings
			for (int i = 1; i <= a.Length; i++)
			{
				for (int j = 1; j <= b.Length; j++)
				{
					int cost = (a[i - 1] == b[j - 1]) ? 0 : 1;

					// The minimum of deletion, insertion and substitution at cost 0 or 1.
					distance[i, j] = Mathf.Min
					(
						Mathf.Min(distance[i - 1, j] + 1, distance[i, j - 1] + 1),
						distance[i - 1, j - 1] + cost
					);
				}
			}

			// The value in the bottom-right corner of the array is the edit distance between the two strings
			return distance[a.Length, b.Length];
		}

		/// <summary>
		/// Yields each character, keeping a valid surrogate pair together as one two-character
		/// string.
		/// </summary>
		public static IEnumerable<string> SplitUnicodeScalars(string s)
		{
			for (var i = 0; i < s.Length; ++i)
				if (char.IsHighSurrogate(s[i]) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
					yield return s.Substring(i++, 2);
				else
					yield return s[i].ToString();
		}

		/// <summary>
		/// Reformats plain numbers in the text with the current culture's separators, leaving
		/// numbers inside &lt;...&gt; tags untouched when asked.
		/// </summary>
		public static string FormatNumbersToCurrentCulture(this string str, bool dontReplaceInBalises = true)
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			var baliseRanges = new List<(int start, int end)>();

			if (dontReplaceInBalises)
			{
				var balise = new Regex(@"<[^>]*>");
				MatchCollection baliseMatches = balise.Matches(str);

				foreach (Match match in baliseMatches)
				{
					baliseRanges.Add((match.Index, match.Index + match.Length));
				}
			}

			// Only digits with a '.' decimal part are matched, so "1,5" is seen as two numbers.
			string replacedString = Regex.Replace(str, @"\d+(\.\d+)?", match =>
			{
				if (dontReplaceInBalises)
				{
					int numberStart = match.Index;
					int numberEnd = match.Index + match.Length;

					// Check if the number is within any balise
					foreach ((int start, int end) in baliseRanges)
						if (numberStart >= start && numberEnd <= end) // If the number is within a balise, return it as it is
							return match.Value;
				}

				if (!double.TryParse(match.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double originalNumber))
					return match.Value;

				// For example, in fr-FR 1234 becomes "1 234" and 1234.5 becomes "1 234,50"; the N
				// format gives the culture's default count of decimals.
				return originalNumber == System.Math.Floor(originalNumber) ? originalNumber.ToString("N0", culture) : originalNumber.ToString("N", culture);
			});

			return replacedString;
		}
	}
}
