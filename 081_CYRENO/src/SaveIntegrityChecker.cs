/*
 * Repairs the save data in one save directory so that it agrees with the game's current content.
 * CheckIntegrity is the single public entry point. It reads the save's version once and then runs
 * a fixed series of private checks. Each check reads one or more save holders, prunes or rebuilds
 * entries against the game-data assets in the serialized fields, and most of them write back only
 * when they changed something. Several checks are skipped when the save version equals
 * Application.version, and later checks read data that earlier ones have already pruned, so the
 * call order matters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Tools;
using SaveSystem;
using SceneTools;
using PlayFabHelper;
using ActionSequence;
using FeatureUnlock;
using Minigames;
using Tools2D;
using Tools2D.Extensions;
using Tools2D.Skin;
using Tools2D.PassengerCarrier;
using Inventory;
using Quests;
using Quests.Extensions;
using Ralvizo;

/// <summary>
/// A ScriptableObject asset that links the content lists to the save-data holders they are checked
/// against.
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Save/Save Integrity")]
public class SaveIntegrityChecker : BaseSaveIntegrityChecker
{
    /// <summary>
    /// The version read from here is compared against Application.version to decide whether the
    /// version-gated cleanups run.
    /// </summary>
    [Header("Versioning")]
    [SerializeField] private SaveVersioning _versioning;

    /// <summary>
    /// Reference content: save entries whose keys are not found in these lists get dropped by the
    /// checks below.
    /// </summary>
    [Header("Game Data")]
    [SerializeField] private LessonDataList _lessons;
    [SerializeField] private MinigameDataList _minigames;
    [SerializeField] private JapaneseWordDictionary _wordDictionary;
    [SerializeField] private SkinCollectionDataHolder _unlockableSkins;
    [SerializeField] private SkinCollectionDataHolder _defaultSkins;
    [SerializeField] private GameSceneList _gameSceneList;
    [SerializeField] private LeaderboardData _battleLeaderboard;
    [SerializeField] private MinigameAndLeaderboardMappingData _minigameAndLeaderboard;
    [SerializeField] private LocationDataList _locationsData;
    [SerializeField] private SceneReferenceHolder _ritsurinScene;
    [SerializeField] private SceneReferenceHolder _kourakuenScene;
    [SerializeField] private SceneReferenceHolder _kurashikiScene;
    [SerializeField] private ItemCatalog _itemCatalog;
    [SerializeField] private FeatureData _bossChallengeFeature;
    [SerializeField] private Quest _firstRoomQuest;
    [SerializeField] private BattleData _fatherBattle;
    [SerializeField] private SceneReferenceHolder _roadToKurashiki1Scene;
    [SerializeField] private SceneReferenceHolder _sandMuseumScene;
    [SerializeField] private UnlockableConjugationFormArrayData _conjugationList;

    /// <summary>
    /// Holders that are read, filtered and rewritten in the save directory passed to
    /// CheckIntegrity.
    /// </summary>
    [Header("Save Data")]
    [SerializeField] private LessonsSavedDataHolder _lessonsSaved;
    [SerializeField] private MinigameSavedDataHolder _minigamesSaved;
    [SerializeField] private SkinsUnlockedSavedDataHolder _unlockedSkinsSaved;
    [SerializeField] private SkinSavedDataHolder _playerSkinSaved;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDateSaved;
    [SerializeField] private SceneTagSaveData _sceneSavedData;
    [SerializeField] private QuestSaveDataHolder _questSavedData;
    [SerializeField] private CharacterNameSavedDataHolder _playerNameSavedData;
    [SerializeField] private PlayFabDisplayNameSaveDataHolder _playFabDisplayNameSavedData;
    [SerializeField] private PlayFabLeaderboardSaveDataHolder _playFabLeaderboardSavedData;
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    [SerializeField] private PassengerCarrierSavedDataHolder _passengerCarrierSavedData;
    [SerializeField] private PlayerPositionSavedDataHolder _playerPositionSavedData;
    [SerializeField] private InventorySaveDataHolder _inventorySavedData;
    [SerializeField] private FeaturesSavedDataHolder _featureSavedData;
    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;

    public override void CheckIntegrity(string directory)
    {
        // The out value is discarded, and the same version string is passed to each version-aware
        // check.
        string version = _versioning.GetSaveVersion(directory, out _);
        PlayerPositionIntegrity(directory);
        LessonsIntegrity(directory, version);
        // Unlocked skins are filtered before SkinDataCheck runs, and GetCheckedPlayerSkinData
        // reads that filtered list.
        UnlockedSkinsCheck(directory, version);
        SkinDataCheck(directory, version);
        // Runs before PlayFabLeaderboardsIntegrity, so leaderboard scores are rebuilt only from
        // minigames that still exist.
        RemoveNotExistingMinigames(directory, version);
        WordsIntegrityCheck(directory, version);
        // Runs after LessonsIntegrity, so words are derived from lesson keys that have already
        // been pruned.
        WordsFromLessonIntegrityCheck(directory, version);
        SceneIntegrityCheck(directory);
        PlayFabNameIntegrity(directory);
        PlayFabLeaderboardsIntegrity(directory);
        // Reads the scene tag that SceneIntegrityCheck may have just rewritten.
        PassengerCarrierSaveIntegrity(directory);
        KourakuenPositionIntegrity(directory);
        RoadToKurashiki1PositionIntegrity(directory);
        SandMuseumPositionIntegrity(directory);
        InventoryItemsSaveIntegrity(directory, version);
        QuestIntegrity(directory);
        // Runs after QuestIntegrity has settled the quest record that it reads.
        FeatureUnlockIssue(directory);
        RemoveNotExistingConjugationForms(directory, version);
    }

    /// <summary>
    /// When the first-room quest counts as completed, the boss-challenge feature and the father
    /// battle are passed to their holders' unlock-if-needed calls. This is not gated by version, so
    /// it runs on every check.
    /// </summary>
    private void FeatureUnlockIssue(string directory)
    {
        if (_questSavedData.IsQuestCompleted(directory, _firstRoomQuest))
        {
            _featureSavedData.UnlockFeatureIfNeeded(directory, _bossChallengeFeature);
            _battleSavedData.UnlockBattleIfNeeded(directory, _fatherBattle);
        }
    }

    private void QuestIntegrity(string directory)
    {
        var data = _questSavedData.ReadData(directory);
        // Nothing to reconcile unless both C and R hold entries.
        if (data == null || data.C.IsNullOrEmpty() || data.R.IsNullOrEmpty()) return;

        var list = new List<SerializableRunningQuestData>();
        // A HashSet makes each membership test constant time. For example, with C = {"a","b"} and
        // R keys "a","c", only "c" survives.
        var completeKeysHash = data.C.ToHashSet();
        var removeCompleteQuest = false;
        foreach (var rQuest in data.R)
        {
            if (completeKeysHash.Contains(rQuest.K))
            {
                removeCompleteQuest = true;
                continue;
            }
            list.Add(rQuest);
        }

        // Writing only when something was dropped leaves an already-consistent save untouched.
        if (removeCompleteQuest)
        {
            data.R = list.ToArray();
            _questSavedData.WriteData(directory, data);
        }
    }

    private void InventoryItemsSaveIntegrity(string directory, string version)
    {
        // Catalog pruning only happens on a version change, when items may have been removed from
        // the catalog.
        if (version == Application.version) return;

        var data = _inventorySavedData.ReadData(directory);
        if (data == null || data.I.IsNullOrEmpty()) return;

        // Any() stops at the first unknown item, so the filtering pass and the write only run when
        // at least one entry must go.
        if (data.I.Any(i => !_itemCatalog.Exist(i.K)))
        {
            data.I = data.I.Where(i => _itemCatalog.Exist(i.K)).ToArray();
            _inventorySavedData.WriteData(directory, data);
        }
    }

    private void KourakuenPositionIntegrity(string directory)
    {
        // Passes this scene's tag, two Vector2 pairs and fallback coordinates to the holder. Here
        // the fallback is the holder's UnknownPosition.
        _playerPositionSavedData.TeleportToOtherPositionIfNotSafeArea(_kourakuenScene.Tag, new (Vector2, Vector2)[] { (new Vector2(-11, 0), new Vector2(-6, -5)), (new Vector2(-96, 14), new Vector2(-78, -3)) }, PlayerPositionSavedDataHolder.UnknownPosition.x, PlayerPositionSavedDataHolder.UnknownPosition.y, directory);
    }

    private void SandMuseumPositionIntegrity(string directory)
    {
        // Same call for the sand museum scene, with one Vector2 pair and fixed fallback
        // coordinates (-3.5, 110).
        _playerPositionSavedData.TeleportToOtherPositionIfNotSafeArea(_sandMuseumScene.Tag, new (Vector2, Vector2)[] { (new Vector2(-12.5f, 130), new Vector2(39, 110)) }, -3.5f, 110, directory);
    }

    private void RoadToKurashiki1PositionIntegrity(string directory)
    {
        // Same call for the first Kurashiki road scene, with two pairs and fallback (104.5,
        // -28.75).
        _playerPositionSavedData.TeleportToOtherPositionIfNotSafeArea(_roadToKurashiki1Scene.Tag, new (Vector2, Vector2)[] { (new Vector2(109, -19.3f), new Vector2(131, -37.8f)), (new Vector2(94.5f, -32), new Vector2(131, -53.5f)) }, 104.5f, -28.75f, directory);
    }

    /// <summary>
    /// Runs first in CheckIntegrity. When no position record could be read, it writes a zeroed one
    /// so that later steps find a record.
    /// </summary>
    private void PlayerPositionIntegrity(string directory)
    {
        SerializablePlayerPositionSavedData data = _playerPositionSavedData.ReadData(directory);
        if (data != null) return;
        _playerPositionSavedData.WriteData(directory, new SerializablePlayerPositionSavedData { X = 0, Y = 0, S = "" });
    }

    private bool IsThereAnyPassengerCarrierInScene(string sceneTag)
    {
        // Only these three scene tags count. Any other scene leaves the carrier data as it is.
        return (sceneTag == _ritsurinScene.Tag || sceneTag == _kourakuenScene.Tag || sceneTag == _kurashikiScene.Tag);
    }

    private void PassengerCarrierSaveIntegrity(string directory)
    {
        SerializablePassengerCarrierSavedData data = _passengerCarrierSavedData.ReadData(directory);
        if (data == null || data.C.IsNullOrEmpty()) return;

        SerializableSceneTagSaveData sceneData = _sceneSavedData.ReadData(directory);
        if (sceneData == null || sceneData.Scene.IsNullOrEmpty()) return;
        // When the saved scene is one of the three, C is cleared and the position is rewritten to
        // that scene with UnknownPosition coordinates. Together these two writes replace whatever
        // carrier state was stored.
        if (IsThereAnyPassengerCarrierInScene(sceneData.Scene))
        {
            data.C = "";
            _passengerCarrierSavedData.WriteData(directory, data);
            _playerPositionSavedData.WriteData(directory, new SerializablePlayerPositionSavedData { S = sceneData.Scene, X = PlayerPositionSavedDataHolder.UnknownPosition.x, Y = PlayerPositionSavedDataHolder.UnknownPosition.y });
        }
    }

    private void PlayFabLeaderboardsIntegrity(string directory)
    {
        SerializablePlayFabLeaderboardSavedData data = _playFabLeaderboardSavedData.ReadData(directory);
        // Remembered before data may be replaced by an empty record. The removal branches below
        // only run when entries were actually loaded.
        bool wasLeaderboardPresent = data != null && !data.E.IsNullOrEmpty();
        if (!wasLeaderboardPresent)
        {
            data = new SerializablePlayFabLeaderboardSavedData { E = Array.Empty<SerializablePlayFabLeaderboardData>() };
        }

        bool anyChange = false;        
        var battleData = _battleSavedData.ReadData(directory);
        // No battle scores means any stored battle leaderboard entry is removed rather than
        // zeroed.
        if (battleData == null || battleData.B.IsNullOrEmpty())
        { 
            if (wasLeaderboardPresent && data.E.Any(e => e.K == _battleLeaderboard.Key))
            {
                data.E = data.E.Where(e => e.K != _battleLeaderboard.Key).ToArray();
                anyChange = true;
            }
        }
        else
        {
            // The battle entry's score is the sum of every B entry's S. For example, S values 10
            // and 25 give 35, and a stored 30 is updated to 35 with D set to true.
            int score = battleData.B.Sum(b => b.S);
            var leaderboardBattle = data.E.FirstOrDefault(e => e.K == _battleLeaderboard.Key);
            if (leaderboardBattle == null)
            {
                // A missing entry is appended with D = true, the same flag the update branch sets.
                leaderboardBattle = new SerializablePlayFabLeaderboardData { K = _battleLeaderboard.Key, S = score, D = true };
                data.E = data.E.Append(leaderboardBattle).ToArray();
                anyChange = true;
            }
            else if (leaderboardBattle.S != score)
            {
                leaderboardBattle.S = score;
                leaderboardBattle.D = true;
                anyChange = true;
            }
        }

        SerializableMinigameSavedData minigameData = _minigamesSaved.ReadData(directory);
        // With no minigame records, every key the mapping lists for minigames is removed from the
        // loaded entries. The length comparison detects whether anything was actually removed.
        if (minigameData == null || minigameData.M.IsNullOrEmpty())
        {
            if (wasLeaderboardPresent)
            {
                var keys = _minigameAndLeaderboard.GetMinigameLeaderboardKeys();
                var newData = data.E.Where(e => !keys.Contains(e.K)).ToArray();
                if(newData.Length != data.E.Length)
                {
                    data.E = newData;
                    anyChange = true;
                }
            }
        }
        else
        {
            foreach (var minigame in minigameData.M)
            {
                // Minigames that the mapping gives no key for are skipped, so they never create an
                // entry.
                var key = _minigameAndLeaderboard.GetLeaderboardKey(minigame.Key);
                if(!key.IsNullOrEmpty())
                {
                    // The lookup runs against the current data.E, so an entry appended earlier in
                    // this loop is found for a later minigame with the same key.
                    var leaderboardMinigame = data.E.FirstOrDefault(l => l.K == key);

                    if (leaderboardMinigame == null)
                    {
                        var score = minigame.Score;
                        var leaderboard = new SerializablePlayFabLeaderboardData { K = key, S = score, D = true };
                        data.E = data.E.Append(leaderboard).ToArray();
                        anyChange = true;
                    }
                    else if (leaderboardMinigame.S != minigame.Score)
                    {
                        leaderboardMinigame.S = minigame.Score;
                        anyChange = true;
                    }
                }
            }
        }
        // Entries with a null or empty K are dropped from data here. This step alone does not set
        // anyChange, so it is only written out when another change also happened.
        data.E = data.E.Where(e => !e.K.IsNullOrEmpty()).ToArray();

        if (anyChange)
        {
            _playFabLeaderboardSavedData.WriteData(directory, data);
        }
    }

    private void PlayFabNameIntegrity(string directory)
    {
        var playFabNameData = _playFabDisplayNameSavedData.ReadData(directory);
        SerializableCharacterNameSavedData data = _playerNameSavedData.ReadData(directory);
        // Without a saved character name there is nothing to copy, so the display-name record is
        // left alone.
        if (data == null || data.N.IsNullOrEmpty()) return;

        // A missing display-name record, or one whose N differs, is replaced by a new record with
        // the character name and D = true.
        if (playFabNameData == null || data.N != playFabNameData.N)
        {
            var newPlayFabNameData = new SerializablePlayFabDisplayNameData { N = data.N, D = true };
            _playFabDisplayNameSavedData.WriteData(directory, newPlayFabNameData);
        }
    }

    private void SceneIntegrityCheck(string directory)
    {
        SerializableSceneTagSaveData data = _sceneSavedData.ReadData(directory);
        // Repair only starts when the saved scene is missing, empty or not in the game scene list.
        // A valid scene is never changed here.
        if (data == null || string.IsNullOrEmpty(data.Scene) || !_gameSceneList.Exists(data.Scene))
        {
            SerializableQuestSaveData questsData = _questSavedData.ReadData(directory);
            // With no completed quests, the holder's default scene is written.
            if (questsData == null || questsData.C.IsNullOrEmpty())
            {
                _sceneSavedData.WriteWithDefaultValue(directory);
            }
            else
            {
                // Locations are searched from the highest PrefectureIndex down, then by ascending
                // IndexInPrefecture. With prefectures 0, 1 and 2, the locations in prefecture 2
                // are tried first.
                foreach(var location in _locationsData.Value.OrderByDescending(l => l.PrefectureIndex).ThenBy(l => l.IndexInPrefecture))
                {
                    var scene = location.GetMainScene();
                    // Locations without a main scene cannot be saved as a scene tag, so they are
                    // skipped even if their quests are completed.
                    if (scene == null)
                        continue;
                    var questKeys = location.Quests;
                    // The first location with any quest whose Key is among the completed keys
                    // wins, and its main scene tag is written.
                    if (questsData.C.Any(key => questKeys.Any(e => e.Key == key)))
                    {
                        data = new SerializableSceneTagSaveData { Scene = scene.Tag };
                        _sceneSavedData.WriteData(directory, data);
                        return;
                    }
                }
                // No location matched any completed quest, so the check falls back to the default
                // scene.
                _sceneSavedData.WriteWithDefaultValue(directory);
            }
        }
    }

    private void LessonsIntegrity(string directory, string version)
    {
        SerializableLessonsSavedData data = _lessonsSaved.ReadData(directory);
        if (data == null) return;

        bool anyChanges = false;
        if (version == Application.version) return;

        if (!data.C.IsNullOrEmpty())
        {
            // Keeps only the C keys that match some lesson Key. Each key is checked with a linear
            // search over the lesson list.
            var keys = data.C.Where(k => _lessons.Value.Any(l => l.Key == k)).ToArray();
            if(keys.Length != data.C.Length)
            {
                data.C = keys;
                anyChanges = true;
            }
        }

        if (!data.R.IsNullOrEmpty())
        {
            // R entries are filtered the same way, by their K field.
            var keys = data.R.Where(r => _lessons.Value.Any(l => l.Key == r.K)).ToArray();
            if (keys.Length != data.R.Length)
            {
                data.R = keys;
                anyChanges = true;
            }
        }

        // Both filters share one write, so a save that changed in either list is written once.
        if (anyChanges)
        {
            _lessonsSaved.WriteData(directory, data);
        }
    }

    private void WordsIntegrityCheck(string directory, string version)
    {
        if (version == Application.version) return;

        // The result is enumerated as key/value pairs. Each value is filtered and written
        // separately under its own key.
        var dataDict = _wordsDueDateSaved.ReadData(directory);
        if (dataDict == null) return;
        foreach (var dataPair in dataDict)
        {
            var data = dataPair.Value;
            if (data == null || data.W.IsNullOrEmpty()) continue;
            // A word survives only if the dictionary contains its K and the holder reports it as
            // impacted by due dates.
            var keys = data.W.Where(w => _wordDictionary.Contains(w.K) && _wordsDueDateSaved.IsImpactedByDueDate(w.K)).ToArray();
            if (keys.Length != data.W.Length)
            {
                data.W = keys;
                _wordsDueDateSaved.WriteData(directory, dataPair.Key, data);
            }
        }
    }
    /// <summary>
    /// Not gated by version: it syncs the learned-word set with the completed lessons on every
    /// check.
    /// </summary>
    private void WordsFromLessonIntegrityCheck(string directory, string version)
    {
        SerializableLessonsSavedData data = _lessonsSaved.ReadData(directory);
        if (data == null || data.C.IsNullOrEmpty()) return;

        // Loads the holder's in-memory state. The IsUnlocked, AddNewWord, RemoveWord and Save
        // calls below all work on that state.
        _wordsDueDateSaved.Load(directory);

        bool isDirty = false;
        var newLearnedWords = _wordDictionary.GetWordsKeysFromLessons(data.C);
        if (!newLearnedWords.IsNullOrEmpty())
        {
            foreach (var word in newLearnedWords)
            {
                // Adds only the lesson words that are impacted by due dates and not already
                // unlocked, so repeated runs add nothing twice.
                if (_wordsDueDateSaved.IsImpactedByDueDate(word) && !_wordsDueDateSaved.IsUnlocked(word))
                {
                    _wordsDueDateSaved.AddNewWord(word, false);
                    isDirty = true;
                }
            }
        }
        foreach (var word in _wordsDueDateSaved.GetWordLearnedKeys())
        {
            // The reverse pass removes unlocked words that no completed lesson yields any more.
            if (!newLearnedWords.Contains(word) && _wordsDueDateSaved.IsUnlocked(word))
            {
                _wordsDueDateSaved.RemoveWord(word, false);
                isDirty = true;
            }
        }

        // A single Save persists all the adds and removes, and only if at least one happened.
        if (isDirty)
            _wordsDueDateSaved.Save();
    }

    private void UnlockedSkinsCheck(string directory, string version)
    {
        SerializableSkinsUnlockedSavedData data = _unlockedSkinsSaved.ReadData(directory);
        if (data == null || data.S.IsNullOrEmpty()) return;

        // Not version-gated: every run drops unlocked keys that are missing from the unlockable
        // skin collection.
        var skins = data.S.Where(k => _unlockableSkins.Value.Any(s => s.Key == k)).ToArray();
        if (skins.Length != data.S.Length)
        {
            data.S = skins;
            _unlockedSkinsSaved.WriteData(directory, data);
        }
    }

    private void SkinDataCheck(string directory, string version)
    {
        SerializableSkinSavedData playerSkin = _playerSkinSaved.ReadData(directory);
        if (playerSkin == null || playerSkin.Skins.IsNullOrEmpty()) return;

        // A skin element that fails validation makes the whole saved skin be overwritten with
        // null, not repaired element by element.
        if (GetCheckedPlayerSkinData(directory, playerSkin) == null)
        {
            _playerSkinSaved.WriteData(directory, null);
            return;
        }
        // A saved skin with fewer elements than the default skin's SkinElements is also
        // overwritten with null.
        if(playerSkin.Skins.Length < _playerSkinSaved.GetDefaultSkin().SkinElements.Count)
        {
            _playerSkinSaved.WriteData(directory, null);
        }        
    }

    private void RemoveNotExistingMinigames(string directory, string version)
    {
        if (version == Application.version) return;

        SerializableMinigameSavedData data = _minigamesSaved.ReadData(directory);
        if (data == null || data.M.IsNullOrEmpty()) return;

        // Keeps only minigame records whose Key is still in the minigame list.
        var minigames = data.M.Where(m => _minigames.Value.Any(a => a.Key == m.Key)).ToArray();
        if (minigames.Length != data.M.Length)
        {
            data.M = minigames;
            _minigamesSaved.WriteData(directory, data);
        }
    }

    /// <summary>
    /// Returns null as soon as one element is invalid. Otherwise it returns the accepted elements
    /// in their original order, and SkinDataCheck only checks the result for null.
    /// </summary>
    private SerializableSkinElementSavedData[] GetCheckedPlayerSkinData(string directory, SerializableSkinSavedData playerSkin)
    {
        SerializableSkinsUnlockedSavedData unlockedSkins = _unlockedSkinsSaved.ReadData(directory);

        var playerSkins = new List<SerializableSkinElementSavedData>();
        foreach (var skin in playerSkin.Skins)
        {
            // Default skins are checked first, so a key found in both collections is accepted
            // without being unlocked.
            if (_defaultSkins.Value.Any(s => s.Key == skin.Key))
            {
                playerSkins.Add(skin);
                continue;
            }

            if (_unlockableSkins.Value.Any(s => s.Key == skin.Key))
            {
                // An unlockable skin passes only if its key is in the saved unlocked list. A
                // missing or empty list rejects it.
                if (unlockedSkins == null || unlockedSkins.S.IsNullOrEmpty() || !unlockedSkins.S.Contains(skin.Key))
                {
                    return null;
                }
                playerSkins.Add(skin);
                continue;
            }

            // A key in neither collection makes the whole skin invalid.
            return null;
        }

        return playerSkins.ToArray();
    }


    private void RemoveNotExistingConjugationForms(string directory, string version)
    {
        if (version == Application.version) return;

        SerializableConjugationSaveData data = _conjugationSavedData.ReadData(directory);
        if (data == null || data.V.IsNullOrEmpty()) return;

        // Keeps only the V entries that match a Key in the conjugation form list, on a version
        // change only.
        var minigames = data.V.Where(m => _conjugationList.Value.Any(a => a.Key == m)).ToArray();
        if (minigames.Length != data.V.Length)
        {
            data.V = minigames;
            _conjugationSavedData.WriteData(directory, data);
        }
    }
}
