/*
 * Developer console command that unlocks dictionary words and adds each one to the due-date
 * holder. The first argument picks which words: all for every word lesson, p with a prefecture
 * index, optionally followed by g and a group index, or otherwise a single word key. Missing
 * arguments return MissingArgument, and unparseable indices or unknown keys return WrongArgument.
 */
using DevConsole;
using System.Text;
using SaveSystem;
using Tools;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Scriptables/Dev Commands/Unlock words")]
public class UnlockWordsCommand : ConsoleCommand
{
	[SerializeField] private WordsSavedDataHolder _saveWordData;
	[SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
	[SerializeField] private LessonDataList _gameLessons;
	[SerializeField] private JapaneseWordDictionary _dictionary;

	private const string PrefectureArg = "p";
	private const string GroupArg = "g";

	public override string Help
	{
		get
		{
			return new StringBuilder()
				.AppendLine("Unlock the given words. Can unlock words per key, prefecture or group.")
				.AppendLine("To unlock a specific word: " + CommandWord + " wordKey")
				.AppendLine("To unlock all the words from a prefecture: " + CommandWord + " p pIndex")
				.AppendLine("To unlock all the words from a group inside a prefecture: " + CommandWord + " p pIndex g gIndex")
				.AppendLine("To unlock all the words of the game: " + CommandWord + " all")
				.ToString();
		}
	}

	public override int Process(string[] args)
	{
		// Null is checked separately because reading Length on a null array would throw.
		if (args == null)
		{
			return ErrorCodes.MissingArgument;
		}

		int argsLength = args.Length;

		if (argsLength < 1)
		{
			// Must have at least one param to unlock words
			return ErrorCodes.MissingArgument;
		}

		// If it's the special 'all' argument, give all the words of the game
		if (args[0] == "all")
		{
			UnlockAllTheWords();
			return ErrorCodes.OK;
		}

		if (IsPrefectureArg(args[0]))
		{
			if (argsLength < 2)
			{
				// Must have at least two param to unlock words
				return ErrorCodes.MissingArgument;
			}

			// TryParse accepts any integer text, including negatives, so this command does not
			// check the index range.
			if (!int.TryParse(args[1], out int prefIndex))
			{
				return ErrorCodes.WrongArgument;
			}

			// The group filter needs exactly the g marker at args[2] and a fourth argument. With p
			// 3 g (only three arguments) or p 3 x 5, the command falls through and unlocks the
			// whole of prefecture 3.
			if (argsLength >= 4 && IsGroupArg(args[2]))
			{
				if (!int.TryParse(args[3], out int groupIndex))
				{
					return ErrorCodes.WrongArgument;
				}

				foreach (DictionaryEntry dictionaryEntry in _dictionary.GetAllWordsFromPrefecture(prefIndex, new[] { groupIndex }))
				{
					_saveWordData.UnlockWord(dictionaryEntry.Key, false);
					// Both holders are saved after every single word here, unlike the all path,
					// which saves once at the end.
					_saveWordData.Save();

					_wordsDueDate.AddNewWord(dictionaryEntry.Key, false);
					_wordsDueDate.Save();
				}

				return ErrorCodes.OK;
			}

			foreach (DictionaryEntry dictionaryEntry in _dictionary.GetAllWordsFromPrefecture(prefIndex))
			{
				_saveWordData.UnlockWord(dictionaryEntry.Key, false);
				_saveWordData.Save();

				_wordsDueDate.AddNewWord(dictionaryEntry.Key, false);
				_wordsDueDate.Save();
			}
		}
		else
		{
			string key = args[0];

			//If it's not a valid word, ignore it
			if (!_dictionary.Contains(key))
			{
				return ErrorCodes.WrongArgument;
			}

			_saveWordData.UnlockWord(key, true);
			_wordsDueDate.AddNewWord(key, true);
		}

		return ErrorCodes.OK;
	}

	private void UnlockAllTheWords()
	{
		foreach (LessonData lesson in _gameLessons.Value)
		{
			// If it is a word lesson, unlocked all the words from that lessons
			if (lesson is WordLessonData wordLesson)
			{
				UnlockWordsFromLesson(wordLesson, save:false);
			}
		}

		// Will now be faster
		_saveWordData.Save();
		_wordsDueDate.Save();
	}

	private void UnlockWordsFromLesson(WordLessonData wordLesson, bool save)
	{
		foreach (DictionaryEntry entry in _dictionary.GetWordsFromLesson(wordLesson))
		{
			_saveWordData.UnlockWord(entry.Key, save);
			_wordsDueDate.AddNewWord(entry.Key, save);
		}

		if (save)
		{
			_saveWordData.Save();
			_wordsDueDate.Save();
		}
	}
	
	private bool IsPrefectureArg(string arg)
	{
		// The comparison is ordinal and case-sensitive, so P is not taken as the prefecture marker
		// and is treated as a word key.
		return PrefectureArg == arg;
	}
	
	private bool IsGroupArg(string arg)
	{
		return GroupArg == arg;
	}
}
