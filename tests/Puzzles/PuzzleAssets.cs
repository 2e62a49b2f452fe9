/*
 * Creates puzzle data for tests: a combination lock whose private serialized fields are written
 * directly with SerializedFields.Set, a current-puzzle variable that already holds a value, and a
 * lookup for internal game types by full name.
 */
using System;
using Puzzles;
using Tools;
using UnityEngine;

namespace Tests.Puzzles
{
	/// <summary>
	/// Puzzle assets as the editor authors them, and the game's internal puzzle types by name.
	/// </summary>
	internal static class PuzzleAssets
	{
		public static readonly string[] Digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

		/// <summary>
		/// Passing true makes a wrong or renamed type name throw at once instead of returning null.
		/// </summary>
		public static Type GameType(string name) => typeof(PuzzleData).Assembly.GetType(name, true);

		public static CombinationLockPuzzleData Lock(string answer, int[] initIndexes, string[] choices = null,
			string textClue = null, Sprite imageClue = null)
		{
			var puzzle = ScriptableObject.CreateInstance<CombinationLockPuzzleData>();
			puzzle.name = "Lock" + answer;
			SerializedFields.Set(puzzle, "_choices", choices ?? Digits);
			SerializedFields.Set(puzzle, "_initIndexes", initIndexes);
			SerializedFields.Set(puzzle, "_answer", answer);
			// Each clue is an Optional whose enabled flag is set only when the clue is given, so a
			// lock built without one reports no clue.
			var text = new Optional<GameText>(textClue == null ? null : GameText.FromText(textClue));
			text.SetEnabled(textClue != null);
			SerializedFields.Set(puzzle, "_textClue", text);
			var image = new Optional<Sprite>(imageClue);
			image.SetEnabled(imageClue != null);
			SerializedFields.Set(puzzle, "_imageClue", image);
			return puzzle;
		}

		public static PuzzleReactiveVariable Current(PuzzleData puzzle = null)
		{
			var current = ScriptableObject.CreateInstance<PuzzleReactiveVariable>();
			current.SetValue(puzzle);
			return current;
		}
	}
}
