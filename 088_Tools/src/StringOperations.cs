using System;
using System.Collections.Generic;
using System.Linq;


#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace Tools
{
	public static class StringOperations
	{
		public static List<string> GetAllCombinationsFromRemovingCharacters(string input, bool excludeInput = false)
		{
			var combinations = new List<string>();
			GenerateCombinationsFromRemovingCharacters(input, 0, "", combinations, excludeInput);
			return combinations;
		}

		private static void GenerateCombinationsFromRemovingCharacters(string input, int index, string current, List<string> combinations, bool excludeInput = false)
		{
			if (index == input.Length)
			{
				if (!string.IsNullOrEmpty(current))
				{
					if (!excludeInput || input != current)
					{
						combinations.Add(current);
					}
				}

				return;
			}

			// Include the current character in the current combination.
			GenerateCombinationsFromRemovingCharacters(input, index + 1, current + input[index], combinations, excludeInput);

			// Skip (delete) the current character and move to the next character.
			GenerateCombinationsFromRemovingCharacters(input, index + 1, current, combinations, excludeInput);
		}

		public static List<string> GetUniquePermutations(this string input, bool excludeInput = false)
		{
			List<string> permutations = new List<string>();
			Permute(input.ToCharArray(), 0, permutations);

			if (excludeInput)
				permutations.Remove(input);

			return permutations;
		}

		private static void Permute(char[] arr, int index, List<string> permutations)
		{
			if (index == arr.Length - 1)
			{
				permutations.Add(new string(arr));
				return;
			}

			for (int i = index; i < arr.Length; i++)
			{
				if (ShouldSwap(arr, index, i))
				{
					Swap(arr, index, i);
					Permute(arr, index + 1, permutations);
					Swap(arr, index, i); // Backtrack
				}
			}
		}

		private static bool ShouldSwap(char[] arr, int start, int end)
		{
			for (int i = start; i < end; i++)
			{
				if (arr[i] == arr[end])
				{
					return false;
				}
			}

			return true;
		}

		private static void Swap(char[] arr, int i, int j)
		{
			(arr[j], arr[i]) = (arr[i], arr[j]);
		}

		#region With exclusion

		public static List<string> PermutationsWithout(this string inputString, Func<char, bool> excludePredicate)
		{
			List<string> result = new List<string>();
			bool[] used = new bool[inputString.Length];
			List<char> currentPermutation = new List<char>();

			Backtrack(inputString.ToCharArray(), excludePredicate, used, currentPermutation, result);

			return result;
		}

		private static void Backtrack(
			char[] inputString,
			Func<char, bool> excludePredicate,
			bool[] used,
			List<char> currentPermutation,
			List<string> result)
		{
			if (currentPermutation.Count == inputString.Length)
			{
				result.Add(new string(currentPermutation.ToArray()));
				return;
			}

			// An excluded character stays where it is; only the others are permuted.
			char current = inputString[currentPermutation.Count];
			if (excludePredicate(current))
			{
				currentPermutation.Add(current);
				Backtrack(inputString, excludePredicate, used, currentPermutation, result);
				currentPermutation.RemoveAt(currentPermutation.Count - 1);
				return;
			}

			for (int i = 0; i < inputString.Length; i++)
			{
				if (used[i] || excludePredicate(inputString[i]))
					continue;

				// Choose the character
				used[i] = true;
				currentPermutation.Add(inputString[i]);

				// Explore further
				Backtrack(inputString, excludePredicate, used, currentPermutation, result);

				// Backtrack
				currentPermutation.RemoveAt(currentPermutation.Count - 1);
				used[i] = false;
			}
		}

		#endregion
	}
}
