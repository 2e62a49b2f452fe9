/*
 * Developer console command that unlocks nearly all game content in one call. Process runs one
 * helper per content kind in a fixed order; each helper walks a configured data list and marks
 * every entry unlocked, completed, won or owned in the matching save holder. Most helpers pass
 * false to each per-entry call and call Save once after the loop. Quests are left untouched.
 */
using FeatureUnlock;
using DevConsole;
using Japanese;
using Minigames;
using Inventory;
using SaveSystem;
using Tools2D.Skin;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Super Unlock")]
public class SuperUnlockCommand : ConsoleCommand
{
    [SerializeField] FeatureDataList _gameFeatures = null;
    [SerializeField] FeaturesSavedDataHolder _featureSavedData = null;
    [SerializeField] MinigameDataList _minigames = null;
    [SerializeField] MinigameSavedDataHolder _savedMinigameData = null;
    [SerializeField] WordsSavedDataHolder _saveWordData = null;
    [SerializeField] LessonDataList _gameLessons = null;
    [SerializeField] LessonsSavedDataHolder _lessonSavedData = null;
    [SerializeField] JapaneseWordDictionary _dictionary;
    [SerializeField] ConjugationSaveDataHolder _conjugationSavedData;
    [SerializeField] UnlockableConjugationFormArrayData _conjugationList;
    [SerializeField] BattleDataList _gameBattles = null;
    [SerializeField] LocationDataList _locations = null;
    [SerializeField] BattleSavedDataHolder _battleSaveData = null;
    [SerializeField] SkinCollectionDataHolder _unlockableSkins = null;
    [SerializeField] SkinsUnlockedSavedDataHolder _unlockedSkins = null;
    [SerializeField] HankoDataList _hankoList;
    [SerializeField] HankoSavedDataHolder _hankoSavedData;
    [SerializeField] LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] LocationSaveDataHolder _locationSavedData;
    
    [SerializeField] ItemCatalog _gameItems;
    [SerializeField] InventorySaveDataHolder _inventorySavedData;

    /// <summary>
    /// Text shown by the console's help listing.
    /// </summary>
    public override string Help
    {
        get { return "Unlock most of the game content (except quests)."; }
    }

    /// <summary>
    /// Always returns 0, since no helper reports failure; args are ignored.
    /// </summary>
    public override int Process(string[] args)
    {
        UnlockFeatures();
        UnlockMinigames();
        UnlockWordsAndLessons();
        UnlockConjugations();
        WinAllBattles();
        UnlockSkins();
        UnlockHanko();
        UnlockLocations();
        LootAllItems();
        return 0;
    }

    /// <summary>
    /// Each location is unlocked with false, then the location save data is written once.
    /// </summary>
    void UnlockLocations()
    {
        foreach (LocationData locationData in _locations.Value)
        {
            _locationSavedData.Unlock(locationData, false);
        }

        _locationSavedData.Save();
    }

    void UnlockFeatures()
    {
        foreach (FeatureData featureData in _gameFeatures.Value)
        {
            _featureSavedData.UnlockFeature(featureData, false);
        }

        _featureSavedData.Save();
    }

    void UnlockMinigames()
    {
        foreach (MinigameData minigameData in _minigames.Value)
        {
            _savedMinigameData.UnlockGame(minigameData, false);
        }

        _savedMinigameData.Save();
    }

    void UnlockHanko()
    {
        foreach (HankoData hanko in _hankoList.Value)
        {
            _hankoSavedData.Unlock(hanko, false);
        }

        _hankoSavedData.Save();
    }

    /// <summary>
    /// Every lesson is completed with true as its second argument. Word lessons also unlock their
    /// dictionary words, and no lesson save follows the loop here.
    /// </summary>
    void UnlockWordsAndLessons()
    {
        foreach (LessonData lessonData in _gameLessons.Value)
        {
            _lessonSavedData.CompleteLesson(lessonData, true);
            // Only word lessons carry dictionary words, so other lesson types skip the word step.
            if (lessonData is WordLessonData wordLessonData)
            {
                UnlockWordsFromLesson(wordLessonData);
            }
        }
    }

    void UnlockConjugations()
    {
        foreach (UnlockableConjugationForm conjugationData in _conjugationList.Value)
        {
            _conjugationSavedData.Unlock(conjugationData, false);
        }
        _conjugationSavedData.Save();
    }

    /// <summary>
    /// Each word found for the lesson is both unlocked and added to the due-date tracker by key.
    /// Both holders are saved once per lesson, so a list of five word lessons triggers five saves
    /// of each.
    /// </summary>
    void UnlockWordsFromLesson(WordLessonData wordLesson)
    {
        foreach (DictionaryEntry wordEntry in _dictionary.GetWordsFromLesson(wordLesson))
        {
            _saveWordData.UnlockWord(wordEntry.Key, false);
            _wordsDueDate.AddNewWord(wordEntry.Key, false);
        }

        _saveWordData.Save();
        _wordsDueDate.Save();
    }

    void WinAllBattles()
    {
        foreach (BattleData battleData in _gameBattles.Value)
        {
            // Every battle gets the same fixed score of 1000, keyed by battle key.
            _battleSaveData.SaveBattleScore(battleData.Key, 1000, false);
        }

        _battleSaveData.Save();
    }

    void UnlockSkins() {
        foreach (SkinElementData skinData in _unlockableSkins.Value)
        {
            _unlockedSkins.UnlockSkinElement(skinData, false);
        }
        _unlockedSkins.Save();
    }
    
    void LootAllItems() {
        foreach (ItemData itemData in _gameItems.Value)
        {
            // Adds 10 of every catalog item, passing true unlike the other helpers, then saves
            // once.
            _inventorySavedData.AddItem(itemData, 10, true);
        }
        _inventorySavedData.Save();
    }
}
