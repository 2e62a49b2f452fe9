/*
 * Developer console command that marks every entry of several content lists (features, minigames,
 * lessons and their words, conjugation forms, battles, skins, hanko, locations, items) as
 * unlocked, completed or owned in the matching save holders. Process ignores its args, runs one
 * step per list in a fixed sequence and always returns 0. Most steps pass false to the per-item
 * call and then call Save on that holder once after the loop. Lessons and items pass true instead.
 * No quest data is touched here.
 */
using Achievements;
using DevConsole;
using FeatureUnlock;
using Inventory;
using MicroMessages;
using Minigames;
using SaveSystem;
using SceneTools;
using Tools2D.Skin;
using Tools;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unlocks most of the game content except the quests
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Super Unlock")]
public class SuperUnlockCommand : ConsoleCommand
{
	[SerializeField] private FeatureDataList _gameFeatures;
	[SerializeField] private FeaturesSavedDataHolder _featureSavedData;

	[SerializeField] private MinigameDataList _minigames;
	[SerializeField] private MinigameSavedDataHolder _savedMinigameData;

	[SerializeField] private WordsSavedDataHolder _saveWordData;

	[SerializeField] private LessonDataList _gameLessons;
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	[SerializeField] private JapaneseWordDictionary _dictionary;

	[SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;
	[SerializeField] private UnlockableConjugationFormArrayData _conjugationList;

	[SerializeField] private BattleDataList _gameBattles;

	[SerializeField] private LocationDataList _locations;

	[SerializeField] private BattleSavedDataHolder _battleSaveData;

	[SerializeField] private SkinCollectionDataHolder _unlockableSkins;
	[SerializeField] private SkinsUnlockedSavedDataHolder _unlockedSkins;

	[SerializeField] private HankoDataList _hankoList;
	[SerializeField] private HankoSavedDataHolder _hankoSavedData;
	[SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
	[SerializeField] private LocationSaveDataHolder _locationSavedData;

	[SerializeField] private ItemCatalog _gameItems;
	[SerializeField] private InventorySaveDataHolder _inventorySavedData;
	
	public override string Help
	{
		get
		{
			return "Unlock most of the game content (except quests).";
		}
	}

	/// <summary>
	/// Unlock every feature, minigames, lessons etc.
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public override int Process(string[] args)
	{
		UnlockFeatures();
		UnlockMinigames();
		// Words are unlocked inside this step, one word lesson at a time, so the word and due-date
		// holders are saved once per word lesson rather than once overall.
		UnlockWordsAndLessons();
		UnlockConjugations();
		WinAllBattles();
		UnlockSkins();
		UnlockHanko();
		UnlockLocations();
		LootAllItems();

		return 0;
	}

	private void UnlockLocations()
	{
		foreach (LocationData location in _locations.Value)
		{
			_locationSavedData.Unlock(location, false);
		}

		_locationSavedData.Save();
	}

	private void UnlockFeatures()
	{
		foreach (FeatureData feature in _gameFeatures.Value)
		{
			_featureSavedData.UnlockFeature(feature, false);
		}

		_featureSavedData.Save();
	}

	private void UnlockMinigames()
	{
		foreach (MinigameData minigame in _minigames.Value)
		{
			_savedMinigameData.UnlockGame(minigame, false);
		}

		_savedMinigameData.Save();
	}

	private void UnlockHanko()
	{
		foreach (HankoData hanko in _hankoList.Value)
		{
			_hankoSavedData.Unlock(hanko, false);
		}

		_hankoSavedData.Save();
	}

	private void UnlockWordsAndLessons()
	{
		foreach (LessonData lesson in _gameLessons.Value)
		{
			// Lessons are completed with true as the last argument. The lesson holder gets no
			// separate Save call in this class, unlike the other content holders.
			_lessonSavedData.CompleteLesson(lesson, true);

			// If it is a word lesson, unlock also all the words inside
			if (lesson is WordLessonData wordLesson)
			{
				UnlockWordsFromLesson(wordLesson);
			}
		}
	}

	private void UnlockConjugations()
	{
		foreach (UnlockableConjugationForm conjugation in _conjugationList.Value)
		{
			_conjugationSavedData.Unlock(conjugation, false);
		}

		_conjugationSavedData.Save();
	}

	/// <summary>
	/// Unlock words and hiragana so we have something to fill the battles with
	/// </summary>
	/// <param name="wordLesson"></param>
	private void UnlockWordsFromLesson(WordLessonData wordLesson)
	{
		// Only each entry's Key is passed on, so both word holders store keys rather than
		// dictionary entries.
		foreach (DictionaryEntry entry in _dictionary.GetWordsFromLesson(wordLesson))
		{
			_saveWordData.UnlockWord(entry.Key, false);
			// Each unlocked word is also added to the due-date holder, which keeps both holders in
			// step for every word of the lesson.
			_wordsDueDate.AddNewWord(entry.Key, false);
		}

		// Save once the words are unlocked
		_saveWordData.Save();
		_wordsDueDate.Save();
	}
	
	private void WinAllBattles()
	{
		foreach (BattleData battle in _gameBattles.Value)
		{
			// Every battle key receives the same fixed score of 1000.
			_battleSaveData.SaveBattleScore(battle.Key, 1000, false);
		}

		_battleSaveData.Save();
	}

	private void UnlockSkins()
	{
		foreach (SkinElementData skin in _unlockableSkins.Value)
		{
			_unlockedSkins.UnlockSkinElement(skin, false);
		}

		_unlockedSkins.Save();
	}

	private void LootAllItems()
	{
		foreach (ItemData item in _gameItems.Value)
		{
			// Each catalog item is added with a quantity of 10, and every run of the command calls
			// AddItem again.
			_inventorySavedData.AddItem(item, 10, true);
		}

		_inventorySavedData.Save();
	}
}
