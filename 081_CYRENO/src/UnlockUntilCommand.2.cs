/*
 * A dev console command that, given a location key, walks the ordered location list and marks the
 * content of every location before the target as done in the save holders. Each step unlocks with
 * saving off, and every holder is saved once afterwards. The player is then teleported to the
 * target's main scene unless -noTeleport is given, and the micro-message queue is cleared. The
 * target location itself is not unlocked, because the loop stops on reaching it. -noOptional skips
 * optional battles, features, quests and minigames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Achievements;
using ActionSequence;
using Dialogue;
using DevConsole;
using FeatureUnlock;
using MicroMessages;
using Minigames;
using CYRENO.Data;
using Quests;
using MelreRo;
using SceneTools;
using Tools;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Unlock until")]
public class UnlockUntilCommand : ConsoleCommand
{
    [SerializeField] private LocationDataList _locations = null;
    [SerializeField] private JapaneseWordDictionary _dictionary = null;
    [SerializeField] private SpawnPointVariable _spawnPointVariable = null;
    [Header("Saved Data")]
    [SerializeField] private LocationSaveDataHolder _locationSavedData = null;
    [SerializeField] private QuestSaveDataHolder _questSavedData = null;
    [SerializeField] private FeaturesSavedDataHolder _featureSavedData = null;
    [SerializeField] private BattleSavedDataHolder _battleSavedData = null;
    [SerializeField] private WordsSavedDataHolder _wordSavedData = null;
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData = null;
    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData = null;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate = null;
    [SerializeField] private SceneTagSaveData _sceneTagSavedData = null;
    [SerializeField] private MinigameSavedDataHolder _minigameSavedData = null;
    [SerializeField] private AchievementSaveDataHolder _achievementsSavedData = null;
    [SerializeField] private TutorialsSavedDataHolder _tutorialSavedData = null;
    [SerializeField] private HankoSavedDataHolder _hankoSavedData = null;
    
    private const string ListArg = "-list";
    public const string NoTeleport = "-noTeleport";
    public const string NoOptional = "-noOptional";
    public override string Help
    {
        get => 
            new StringBuilder()
            .AppendLine("Unlock everything until the given game area (lessons, feature etc.)")
            .AppendLine("ex: " + CommandWord + " levelKey")
            .AppendLine("Unlock everything until the given game area, without teleport")
            .AppendLine("ex: " + CommandWord + " levelKey "+NoTeleport)
            .AppendLine("Unlock everything until the given game area, except optional, and without teleport")
            .AppendLine("ex: " + CommandWord + " levelKey "+NoTeleport + " " + NoOptional)
            .AppendLine("To check the list of levels:")
            .AppendLine(CommandWord+" "+ListArg)
            .ToString();
    }

    /// <summary>
    /// Fails with FAILED_ARGS on no arguments and CANT_FIND on an unknown key. The flags are looked
    /// up anywhere in args, so for ["town", "-noOptional"] teleport stays true and optional content
    /// is skipped.
    /// </summary>
    public override int Process(string[] args)
    {
        if (args.IsNullOrEmpty())
            return FAILED_ARGS;

        var locations = _locations.GetOrderedLocation();
        string levelKey = args[0];
        // The list switch logs the location list and returns SUCCESS without unlocking anything.
        if (args[0] == ListArg)
        {
            Debug.Log(GetList(locations));
            return SUCCESS;
        }

        // The key must match exactly. A matched location is always a member of locations, which
        // guarantees the loop in UnlockEverythingUntil reaches it.
        var location = locations.FirstOrDefault(l => l.Key == levelKey);
        if (location == null)
            return CANT_FIND;
        
        bool teleport = true;
        bool includeOptionalUnlock = true;
        if (args.Length >= 2)
        {
            if (args.Contains(NoTeleport))
                teleport = false;
            if (args.Contains(NoOptional))
                includeOptionalUnlock = false;
        }
        
        UnlockEverythingUntil(location, locations, teleport, includeOptionalUnlock);

        return SUCCESS;
    }

    /// <summary>
    /// Default conjugation forms are loaded first. For an ordered list [A, B, C] with target C,
    /// only A and B are unlocked.
    /// </summary>
    private void UnlockEverythingUntil(LocationData location, IEnumerable<LocationData> locations, bool teleport, bool includeOptionalUnlock)
    {
        UnlockDefaultThings();
        
        foreach (var currentLocation in locations)
        {
            if (currentLocation == location)
                break;
            
            UnlockEverythingInside(currentLocation, includeOptionalUnlock);
        }
        
        // One save per holder after all unlocks, since every unlock call passes false for saving.
        Save();
        
        if(teleport)
            MoveToScene(location);
        
        // Discards whatever micro-messages are queued at this point.
        MicroMessageManager.Instance.ClearQueue();
    }

    /// <summary>
    /// The scene tag and spawn point are set before LoadScene, so they are already in place when
    /// the scene loads.
    /// </summary>
    private void MoveToScene(LocationData locationData)
    {
        SceneReferenceHolder sceneReferenceHolder = locationData.GetMainScene();
        
        _sceneTagSavedData.UpdateSceneTag(sceneReferenceHolder.Tag);
        _spawnPointVariable.Set(locationData.SpawnPointValue);
        
        SceneLoader.Instance.LoadScene(sceneReferenceHolder.Path);
    }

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
    /// Lessons, achievements (non-optional only), tutorials, hankos and the location itself are
    /// unlocked whatever the optional flag says. Only the calls that receive includeOptionalUnlock
    /// filter optional content.
    /// </summary>
    private void UnlockEverythingInside(LocationData location, bool includeOptionalUnlock)
    {
        UnlockBattles(location, includeOptionalUnlock);
        UnlockFeatures(location, includeOptionalUnlock);
        UnlockLessons(location);
        CompleteQuests(location, includeOptionalUnlock);
        UnlockLocation(location);
        UnlockMinigames(location, includeOptionalUnlock);
        UnlockAchievements(location);
        UnlockTutorials(location);
        UnlockHankos(location);
    }

    private string GetList(IEnumerable<LocationData> locations)
    {
        var builder = new StringBuilder();
        builder.AppendLine("List of locations:");
        builder.AppendLine("------------------------");
        foreach (var location in locations)
        {
            builder.AppendLine("\t- " + location.Key);
        }

        return builder.ToString();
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
        foreach (var achievement in location.AchievementsNotOptional)
        {
            _achievementsSavedData.Unlock(achievement, false);
        }
    }

    private void UnlockFeatures(LocationData location, bool includeOptionalUnlock)
    {
        foreach (var feature in location.Features)
        {
            if(!feature.IsOptional || includeOptionalUnlock)
                _featureSavedData.UnlockFeature(feature, false);
        }
    }

    private void UnlockLessons(LocationData location)
    {
        foreach (var lessonData in location.Lessons)
        {
            UnlockContentFromLesson(lessonData);
        }
    }

    /// <summary>
    /// Marks the lesson complete and raises LessonFinished with true. Word lessons then unlock
    /// their words and conjugation lessons their forms, while other lesson types only get
    /// completion.
    /// </summary>
    private void UnlockContentFromLesson(LessonData lessonData)
    {
        _lessonSavedData.CompleteLesson(lessonData, false);
        LessonsEvents.Instance.LessonFinished(true,lessonData);
        
        if (lessonData is WordLessonData wordLesson)
        {
            UnlockWordsFromLesson(wordLesson);
        }
        else if (lessonData is ConjugationLessonData conjugationLesson)
        {
            UnlockConjugation(conjugationLesson);
        }
    }
    
    /// <summary>
    /// Each word of the lesson is both unlocked and added to the learning due-date holder.
    /// </summary>
    private void UnlockWordsFromLesson(WordLessonData wordLesson)
    {
        foreach (var item in _dictionary.GetWordsFromLesson(wordLesson))
        {
            _wordSavedData.UnlockWord(item.Key, false);
            _wordsDueDate.AddNewWord(item.Key, false);
        }
    }
    
    private void UnlockConjugation(ConjugationLessonData conjugationLessonData)
    {
        foreach (var form in conjugationLessonData.Forms)
        {
            _conjugationSavedData.Unlock(form, false);
        }
    }

    private void UnlockBattles(LocationData location, bool includeOptionalUnlock)
    {
        foreach (var battle in location.Battles)
        {
            // Every unlocked battle gets the fixed score 1000.
            if(!battle.IsOptional || includeOptionalUnlock)
                _battleSavedData.SaveBattleScore(battle.Key, 1000, false);
        }
    }

    private void CompleteQuests(LocationData location, bool includeOptionalUnlock)
    {
        foreach (var quest in location.Quests)
        {
            if(!quest.IsOptional || includeOptionalUnlock)
                _questSavedData.CompleteQuest(quest, false);
        }
    }
    
    private void UnlockMinigames(LocationData location, bool includeOptionalUnlock)
    {
        foreach (var minigame in location.Minigames)
        {
            if(!minigame.IsOptional || includeOptionalUnlock)
                _minigameSavedData.UnlockGame(minigame, false);
        }
    }

    private void UnlockLocation(LocationData location)
    {
        _locationSavedData.Unlock(location);
    }

    private void UnlockDefaultThings()
    {
        UnlockDefaultConjugationForms();
    }
    
    /// <summary>
    /// Default forms are loaded only into an empty holder, so forms already present are not reset.
    /// </summary>
    private void UnlockDefaultConjugationForms()
    {
        if (_conjugationSavedData.Count == 0)
        {
            _conjugationSavedData.LoadDefaultData();
        }
    }
}
