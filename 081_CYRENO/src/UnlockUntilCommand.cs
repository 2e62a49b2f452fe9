using System;
using System.Collections.Generic;
using Achievements;
using DevConsole;
using FeatureUnlock;
using MicroMessages;
using Minigames;
using Quests;
using SaveSystem;
using SceneTools;
using System.Linq;
using System.Text;
using Tools;
using Tutorial;
using UnityEngine;

/// <summary>
/// Console command than can be used to unlock everything until the given game area (lessons, feature etc.)
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Unlock until")]
public class UnlockUntilCommand : ConsoleCommand
{
	// To display the list of all the possible levels
	private const string ListArg = "-list";

	/// <summary>
	/// Flags are matched exactly and may come in any order after the location key.
	/// </summary>
	public const string NoTeleport = "-noTeleport";
	public const string NoOptional = "-noOptional";

	[SerializeField] private LocationDataList _locations;
	[SerializeField] private JapaneseWordDictionary _dictionary;
	[SerializeField] private SpawnPointVariable _spawnPointVariable;

	[Header("Saved Data")]
	[SerializeField] private LocationSaveDataHolder _locationSavedData;
	[SerializeField] private QuestSaveDataHolder _questSavedData;
	[SerializeField] private FeaturesSavedDataHolder _featureSavedData;
	[SerializeField] private BattleSavedDataHolder _battleSavedData;
	[SerializeField] private WordsSavedDataHolder _wordSavedData;
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	[SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;
	[SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
	[SerializeField] private SceneTagSaveData _sceneTagSavedData;
	[SerializeField] private MinigameSavedDataHolder _minigameSavedData;
	[SerializeField] private AchievementSaveDataHolder _achievementsSavedData;
	[SerializeField] private TutorialsSavedDataHolder _tutorialSavedData;
	[SerializeField] private HankoSavedDataHolder _hankoSavedData;

	/// <summary>
	/// Gets the help text of the command. Gets it from all the possibles locations. With all the different ways
	/// that we can use a command command
	/// </summary>
	public override string Help
	{
		get
		{
			return new StringBuilder()
				.AppendLine("Unlock everything until the given game area (lessons, feature etc.)")
				.AppendLine("ex: " + CommandWord + " levelKey")

				.AppendLine("Unlock everything until the given game area, without teleport")
				.AppendLine("ex: " + CommandWord + " levelKey -noTeleport")

				.AppendLine("Unlock everything until the given game area, except optional, and without teleport")
				.AppendLine("ex: " + CommandWord + " levelKey -noTeleport -noOptional")

				.AppendLine("To check the list of levels:")
				.AppendLine(CommandWord + " -list")

				.ToString();
		}
	}

	/// <summary>
	/// Unlock everything inside the given location, then moves to it
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public override int Process(string[] args)
	{
		// Return codes are 5 for null or no arguments, 1 for an unknown key, and 0 otherwise.
		if (args.IsNullOrEmpty()) return ErrorCodes.MissingArgument;

		// we order the array just to make sure we are reading it in the right order.
		// In theory, this code has no use, as it would be ordered already ;-)
		var orderedLocalisations = _locations.GetOrderedLocation();
		string firstArg = args[0];

		if (args[0] == ListArg)
		{
			Log(GetList(orderedLocalisations));
			return ErrorCodes.OK;
		}

		// Keys are compared exactly, and the first match in order wins.
		LocationData correspondingLocation = orderedLocalisations.FirstOrDefault(l => l.Key == firstArg);

		if (correspondingLocation == null)
		{
			return ErrorCodes.WrongArgument;
		}

		bool teleport = true;
		bool includeOptionalUnlock = true;

		// args[0] is the matched key, so flags only count from the second argument on.
		if (args.Length >= 2)
		{
			// Handle noTeleport flag, to disable it
			if (args.Contains(NoTeleport))
			{
				teleport = false;
			}

			// Handle noOptional flag, to disable it
			if (args.Contains(NoOptional))
			{
				includeOptionalUnlock = false;
			}
		}
		
		UnlockEverythingUntil(correspondingLocation, orderedLocalisations, teleport, includeOptionalUnlock);

		return ErrorCodes.OK;
	}

	/// <summary>
	/// Unlock everything until it arrives to the given <see cref="LocationData"/>. Will then move to it
	/// </summary>
	/// <param name="location"></param>
	/// <param name="locations"></param>
	/// <param name="teleport"></param>
	/// <param name="includeOptionalUnlock"></param>
	private void UnlockEverythingUntil(LocationData location, IEnumerable<LocationData> locations, bool teleport, bool includeOptionalUnlock)
	{
		// Runs before the loop, so even an empty save keeps the default conjugation forms.
		UnlockDefaultThings();

		// Only locations ordered before the target are unlocked. The target itself and its content
		// are left as they are. If the target comes first, only the defaults change.
		foreach (LocationData orderedLocalisation in locations)
		{
			// Stop once it's done
			if (orderedLocalisation == location)
			{
				break;
			}

			UnlockEverythingInside(orderedLocalisation, includeOptionalUnlock);
		}

		// Save the data
		Save();

		// If it was supposed to teleport, move to the scene
		if (teleport)
		{
			// Runs after Save, so the new scene starts from data already written.
			MoveToScene(location);
		}
		
		// This will ensure that we are not going to miss any unlocked feature microMessage after we have unlock everything
		MicroMessageManager.Instance.ClearQueue();
	}

	private void MoveToScene(LocationData locationData)
	{
		// The scene tag is set before loading, so saving works in the target scene.
		var sceneRef = locationData.GetMainScene();
		// This line is to make sure that the player is able to save on the scene it teleport
		_sceneTagSavedData.UpdateSceneTag(sceneRef.Tag, true);

		// Need to set the spawn point that the keyword wants the user to go
		_spawnPointVariable.Set(locationData.SpawnPointValue);

		// We doesn't display loading screens, as it get called by the dev console
		SceneLoader.Instance.LoadScene(sceneRef.Path);
	}

	/// <summary>
	/// One save per holder after all locations, since most unlock calls pass false.
	/// </summary>
	private void Save()
	{
		_locationSavedData.Save();
		_questSavedData.Save();
		_featureSavedData.Save();
		_battleSavedData.Save();
		_lessonSavedData.Save();
		_wordSavedData.Save();
		_wordsDueDate.Save();
		_conjugationSavedData.Save();
		_minigameSavedData.Save();
		_achievementsSavedData.Save();
		_tutorialSavedData.Save();
		_hankoSavedData.Save();
	}

	/// <summary>
	/// Unlock everything inside that location: battles, features, words, quests
	/// </summary>
	/// <param name="location"></param>
	/// <param name="includeOptionalUnlock"></param>
	private void UnlockEverythingInside(LocationData location, bool includeOptionalUnlock)
	{
		// Lessons, achievements, tutorials and hankos ignore the optional flag. Battles, features,
		// quests and minigames honour it.
		UnlockBattles(location, includeOptionalUnlock);
		UnlockFeatures(location, includeOptionalUnlock);
		UnlockLessons(location);
		CompleteQuests(location, includeOptionalUnlock);
		UnlockLocation(location);
		UnlockMinigames(location, includeOptionalUnlock);
		// Only non-optional achievements are unlocked, even when optional content is included.
		UnlockAchievements(location);
		UnlockTutorials(location);
		UnlockHankos(location);
	}

	/// <summary>
	/// Gets the list of all the location to give them to the player as possible values, in case he would do something bad
	/// </summary>
	/// <param name="locations"></param>
	/// <returns></returns>
	private string GetList(IEnumerable<LocationData> locations)
	{
		var list = new StringBuilder();

		list.AppendLine("List of locations:");
		list.AppendLine("------------------------");

		// Add all the location keys
		foreach (var location in locations)
		{
			list.AppendLine("\t- " + location.Key);
		}

		return list.ToString();
	}

	private void UnlockHankos(LocationData location)
	{
		foreach (var hanko in location.Hankos)
		{
			_hankoSavedData.Unlock(hanko, false);
		}
	}
	
	private void UnlockTutorials(LocationData location)
	{
		foreach (var tutorial in location.Tutorials)
		{
			_tutorialSavedData.FinishTutorial(tutorial);
		}
	}

	private void UnlockAchievements(LocationData location)
	{
		foreach (var achievementData in location.AchievementsNotOptional)
		{
			_achievementsSavedData.Unlock(achievementData, false);
		}
	}

	private void UnlockFeatures(LocationData location, bool includeOptionalUnlock)
	{
		foreach (var feature in location.Features)
		{
			if (!feature.IsOptional || includeOptionalUnlock)
			{
				_featureSavedData.UnlockFeature(feature, false);
			}
		}
	}

	private void UnlockLessons(LocationData location)
	{
		foreach (var lesson in location.Lessons)
		{
			UnlockContentFromLesson(lesson);
		}
	}

	private void UnlockContentFromLesson(LessonData lessonData)
	{
		_lessonSavedData.CompleteLesson(lessonData, false);

		// Update all the kana icons
		LessonsEvents.Instance.LessonFinished(true, lessonData);

		if (lessonData is WordLessonData wordLesson)
		{
			UnlockWordsFromLesson(wordLesson);
		}
		// For conjugation lesson, do the same thing
		else if (lessonData is ConjugationLessonData conjugationLesson)
		{
			UnlockConjugation(conjugationLesson);
		}
	}

	private void UnlockWordsFromLesson(WordLessonData wordLesson)
	{
		foreach (DictionaryEntry entry in _dictionary.GetWordsFromLesson(wordLesson))
		{
			_wordSavedData.UnlockWord(entry.Key, false);
			_wordsDueDate.AddNewWord(entry.Key, false);
		}
	}

	private void UnlockConjugation(ConjugationLessonData conjugationLessonData)
	{
		foreach (UnlockableConjugationForm form in conjugationLessonData.Forms)
		{
			_conjugationSavedData.Unlock(form, false);
		}
	}

	private void UnlockBattles(LocationData location, bool includeOptionalUnlock)
	{
		foreach (var battle in location.Battles)
		{
			if (!battle.IsOptional || includeOptionalUnlock)
			{
				_battleSavedData.SaveBattleScore(battle.Key, 1000, false);
			}	
		}
	}

	private void CompleteQuests(LocationData location, bool includeOptionalUnlock)
	{
		foreach (var quest in location.Quests)
		{
			if (!quest.IsOptional || includeOptionalUnlock)
			{
				_questSavedData.CompleteQuest(quest, false);
			}	
		}
	}

	private void UnlockMinigames(LocationData location, bool includeOptionalUnlock)
	{
		foreach (var minigame in location.Minigames)
		{
			if (!minigame.IsOptional || includeOptionalUnlock)
			{
				_minigameSavedData.UnlockGame(minigame, false);
			}	
		}
	}

	/// <summary>
	/// Unlock the given location
	/// </summary>
	/// <param name="location"></param>
	private void UnlockLocation(LocationData location)
	{
		// Unlike the other unlocks here, this one passes true.
		_locationSavedData.Unlock(location, true);
	}

	/// <summary>
	/// Unlock orders and things that should already be unlocked on a new save (because default saved data are empty)
	/// </summary>
	private void UnlockDefaultThings()
	{
		UnlockDefaultConjugationForms();
	}

	/// <summary>
	/// Unlock forms that should be available from the beginning (orders and sonomama)
	/// </summary>
	private void UnlockDefaultConjugationForms()
	{
		// If there is nothing, we want to load the default data. We need at least the default form to be unlocked
		if (_conjugationSavedData.Count == 0)
		{
			_conjugationSavedData.LoadDefaultData();
		}
	}
}
