/*
 * Persists spaced-repetition progress for learned words as a ScriptableObject save holder. Words
 * live in a key map and also, mirrored, in clusters keyed by numeric id divided by
 * MaxWordsPerFile, one cluster per save file. Adding, removing or reviewing a word marks its
 * cluster dirty, and SaveProcess rewrites the dirty clusters' files plus the daily tracking file.
 * LoadProcess reads every word file first, then the daily file, which restores or rebuilds today's
 * review list and marks those words, and only then fires InitDone. The query methods derive
 * counts, review order, mastery totals and a charted mastery history from the loaded words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Analytics;
using SaveSystem;
using Tools;
using UnityEngine;
using Random = UnityEngine.Random;
using UniRx;
using System.IO;
using Tools.Interfaces;

[CreateAssetMenu(menuName = "Scriptables/Save/Words Due Date")]
public class LearningWordsSaveDataHolder : BasicSaveData
{
    #region Private fields

    /// <summary>
    /// Passed to every JsonFileHelper load and write, so reading and writing must agree on it.
    /// </summary>
    [SerializeField] private bool _isEncrypted = true;

    /// <summary>
    /// Ids are grouped into files by integer division: ids 0 to 49 go to file 0, ids 50 to 99 to
    /// file 1.
    /// </summary>
    private const int MaxWordsPerFile = 50;

    private const string WordsFolder = "D";

    private const string DailyTrackingFile = "wdt.data";

    private const string FileNamePrefix = "d_";

    private const string FileNameExtension = ".data";

    [SerializeField] private SRSData _srsData;
    [SerializeField] private JapaneseWordDictionary _wordDictionary;
    [SerializeField] private int _loadPriority;
    
    private readonly Dictionary<string, WordToLearn> _words = new();
    private WordsToReviewToday _wordsToReviewToday;
    
    /// <summary>
    /// Mirrors _words grouped by GetIndex, so each set holds exactly the words written to one file;
    /// it must be kept in step with _words on every add and remove.
    /// </summary>
    private readonly Dictionary<int, HashSet<WordToLearn>> _wordsClusteredDict = new(); //Allowing to create files by range of Id
    /// <summary>
    /// File indexes to rewrite on the next save; RefreshDirtyList adds each index once, and only
    /// ClearContent empties the list.
    /// </summary>
    private readonly List<int> _dirtyFiles = new();
    
    private bool _advicePopupShownToday;
    
    /// <summary>
    /// Emits a word key when a word is added or when a review moves its due date; removal emits
    /// nothing.
    /// </summary>
    private readonly Subject<string> _onDueDateChanged = new();


    #endregion

    #region Data accessors
    
    public int Count => _words.Count;
    /// <summary>
    /// Counts dictionary keys that GetIndex can map to a file, the same test AddNewWord uses to
    /// accept a word.
    /// </summary>
    public int TotalLearnableWords => _wordDictionary.Keys.Count(k => IsImpactedByDueDate(k));
    public IObservable<string> OnDueDateChanged => _onDueDateChanged;

    public HashSet<string> GetWordLearnedKeys()
    {
        return _words.Keys.ToHashSet();
    }
    #endregion
    
    #region Events

    private readonly Subject<Unit> _initDone = new();

    public IObservable<Unit> InitDone => _initDone;
    #endregion

    #region Modifiers
    
    public IEnumerable<WordToLearn> GetAll()
    {
        return _words.Values;
    }

    /// <summary>
    /// Does nothing if the word is already known or its key maps to no file; otherwise creates a
    /// fresh record from _srsData, marks its file dirty, optionally saves, and emits the key after
    /// the save.
    /// </summary>
    public void AddNewWord(string key, bool save)
    {
        if (IsUnlocked(key)) return;
        if (!IsImpactedByDueDate(key)) return;

        AddWord(new WordToLearn(key, _srsData));
        RefreshDirtyList(key); //Saving this one

        if (save) Save();
        
        _onDueDateChanged.OnNext(key);
    }

    /// <summary>
    /// Ignores unknown keys; removes the word from both maps and marks its file dirty, so the next
    /// save rewrites that file without it, as an empty array if it was the last word there.
    /// </summary>
    public void RemoveWord(string key, bool save)
    {
        if (!IsUnlocked(key)) return;

        _words.Remove(key);
        RemoveWordFromCluster(key);
        RefreshDirtyList(key);

        if (save) Save();
    }

    private void AddWord(WordToLearn word)
    {
        _words[word.Key] = word;
        AddWordToCluster(word);
    }

    /// <summary>
    /// Keys that map to no file stay in _words only and never reach a save file.
    /// </summary>
    private void AddWordToCluster(WordToLearn word)
    {
        var index = GetIndex(word.Key);
        if (index == -1) return;

        if (_wordsClusteredDict.ContainsKey(index))
        {
            if (!_wordsClusteredDict[index].Contains(word))
            {
                _wordsClusteredDict[index].Add(word);
            }
        }
        else
        {
            _wordsClusteredDict[index] = new HashSet<WordToLearn> { word };
        }
    }
    
    private void RemoveWordFromCluster(string key)
    {
        var index = GetIndex(key);
        if (index == -1) return;
        
        if (_wordsClusteredDict.ContainsKey(index))
        {
            // Matches by key rather than by instance, so removal works with whichever record
            // object is stored.
            var word = _wordsClusteredDict[index].FirstOrDefault(w => w.Key == key);
            if (word != null)
            {
                _wordsClusteredDict[index].Remove(word);
            }
        }
    }
    
    private void RefreshDirtyList(string key)
    {
        var index = GetIndex(key);
            
        if (!_dirtyFiles.Contains(index) && index != -1)
        {
            _dirtyFiles.Add(index);
        }
    }
    
    public WordToLearn Get(string key)
    {
        if (_words.TryGetValue(key, out var word))
        {
            return word;
        }
        return null;
    }
    
    /// <summary>
    /// For a known word, records the review, marks its file dirty and, when the due date moved,
    /// emits the key and saves if asked. An unknown key is first added without saving and then
    /// reviewed through one recursive call; if the key maps to no file, AddNewWord adds nothing,
    /// IsUnlocked stays false and the recursion stops.
    /// </summary>
    public void NotifySuccess(string key, bool isSuccess, bool save)
    {
        if (_words.TryGetValue(key, out var word))
        {
            var dueDateWasImpacted = word.AddReview(isSuccess);
            RefreshDirtyList(key);
            
            if (dueDateWasImpacted)
            {
                _onDueDateChanged.OnNext(key);
            }
            
            
            if (save & dueDateWasImpacted) Save();
        }
        else
        {
            AddNewWord(key, false);
            if (IsUnlocked(key)) NotifySuccess(key, isSuccess, save);
        }
    }
    
    /// <summary>
    /// Strips every "K" and parses the rest: "K123" gives 123 / 50 = 2, "123" gives the same, and a
    /// key with other letters gives -1.
    /// </summary>
    private int GetIndex(string key)
    { 
        if (int.TryParse(key.Replace("K", ""), out int id))
        {
            return id / MaxWordsPerFile;
        }
        return -1;
    }
    #endregion
    
    #region Communication
    /// <summary>
    /// Returns -1 second when there are no words; otherwise the smallest ReviewDeadline.
    /// </summary>
    public TimeSpan GetClosestReviewDeadline()
    {
        if (_words.Count == 0) return TimeSpan.FromSeconds(-1);
        return _words.Min(entry => entry.Value.ReviewDeadline);
    }
    
    /// <summary>
    /// default(DateTime) is returned when there are no words.
    /// </summary>
    public DateTime GetClosestDueDateUtc()
    {
        if (_words.Count == 0) return default;
        return _words.Min(w => w.Value.GetLastDueDate());
    }

    /// <summary>
    /// Null when empty; otherwise the dictionary entry of the word whose last due date is earliest.
    /// </summary>
    public DictionaryEntry GetClosestWordToReview()
    {
        if (_words.Count == 0) return null;
        var closest = _words.OrderBy(w => w.Value.GetLastDueDate()).First();
        return _wordDictionary.Get(closest.Key);
    }

    /// <summary>
    /// Words eligible today come first; within each group new words precede others, then difficult
    /// words, then the nearest ReviewDeadline.
    /// </summary>
    public IEnumerable<WordToLearn> GetWordsByReviewDeadline()
    {
        return _words
            .Select(e => e.Value)
            .OrderBy(v => v.IsElligibleToReviewToday ? 0 : 1)
            .ThenBy(v => v.IsNew() ? 0 : 1)
            .ThenBy(v => v.IsDifficultWord() ? 0 : 1)
            .ThenBy(v => v.ReviewDeadline);
    }

    public bool IsImpactedByDueDate(string wordKey) => GetIndex(wordKey) >= 0;

    public bool IsUnlocked(string key) => _words.ContainsKey(key);
    public bool IsUnlocked(DictionaryEntry key) => _words.ContainsKey((string)key);

    /// <summary>
    /// With overlap, a word counts under every status flag it carries; without it, a word counts
    /// only under its single highest-priority status, so per-status counts never double count.
    /// </summary>
    public int GetElementsCount(LearningStatus learningStatus, bool allowOverlap = true)
    {
        return allowOverlap ?_words.Count(e => e.Value.GetLearntStatus().HasFlag(learningStatus)) 
            : _words.Count(e => e.Value.GetHighestPriorityLearnStatus() == learningStatus);
    }

    public int GetTotalMasteryPoints()
    {
        return _words.Sum(p => p.Value.GetMaxedMasteryPoints());
    }

    public LearningStatus GetLearningStatus(string wordKey)
    {
        return _words.TryGetValue(wordKey, out var wordToLearn) 
            ? wordToLearn.GetLearntStatus() 
            : LearningStatus.NotDiscovered;
    }
    
    public bool IsMastered(string wordKey) => GetLearningStatus(wordKey) == LearningStatus.Mastered;
    public int GetMasteryLevel(string wordKey, bool isPrevious = false) =>
        _words.TryGetValue(wordKey, out var wordToLearn)
            ? wordToLearn.GetMaxedMasteryPoints(isPrevious)
            : 0;

    /// <summary>
    /// Both terms use non-overlapping counts, so a word that is both new and due is counted once.
    /// </summary>
    public int GetWordsToReviewTodayTotalCount() => GetElementsCount(LearningStatus.ToReviewToday, false) +
                                                    GetElementsCount(LearningStatus.New, false);

    public int GetNewWordsLearntTodayCount() => _words.Count(w => w.Value.DiscoveredDate.IsToday());

    public bool CanShowRestAdvicePopup() => !_advicePopupShownToday;
    
    /// <summary>
    /// Returns nulls when there is nothing to chart. Builds sample dates from the earliest
    /// discovery to the latest review, then for each reviewed word adds, at every date, the mastery
    /// of its latest record on or before that date, capped at MaxMasteryLevel. values[0] is never
    /// written and stays 0.
    /// </summary>
    public (DateTime[] dates, double[] values) GetTotalMasteryProgress()
    {
        if(_words.Count == 0 || _words.All(w => w.Value.IsNew())) return (null, null);
        var minDate = _words.Min(e => e.Value.DiscoveredDate);
        var maxDate = _words.Max(e => e.Value.LastReviewedDate);
        
        var dates = GenerateDatesArray(minDate, maxDate);
        int n = dates.Length;
        
        //Count everything
        double[] values = new double[n];
        
        foreach (var wordToLearn in _words.Values)
        {
            if (!wordToLearn.IsNew())
            {
                int index = -1;
                var nbRecords = wordToLearn.HistoryCount;
                WordDailyRecord lastKnown = null;
                WordDailyRecord current = wordToLearn.GetDailyRecord(index + 1);
                
                // The walk relies on records being in ascending date order: current is the next
                // unpassed record, and while its date is not after d the index advances, so
                // lastKnown ends as the latest record on or before d. Before a word's first
                // record, lastKnown is null and the word adds nothing.
                for (int i = 1; i < n; i++)
                {
                    DateTime d = dates[i];
                    
                    while(current != null && current.Date <= d)
                    {
                        index++;
                        
                        
                        lastKnown = wordToLearn.GetDailyRecord(index);
                        current = wordToLearn.GetDailyRecord(index + 1);
                    }

                    if (lastKnown != null)
                    {
                        values[i] += Mathf.Min(lastKnown.FloatMasteryLevel, _srsData.MaxMasteryLevel);
                    }
                }
            }
            
        }
        
        return (dates, values);
    }

    /// <summary>
    /// Picks the step from the span and starts one step before minDate: a 100-day span gives weekly
    /// dates from minDate minus 7 days, a 3-hour span gives hourly dates from minDate minus 1 hour.
    /// </summary>
    private DateTime[] GenerateDatesArray(DateTime minDate, DateTime maxDate)
    {
        var timeDifference = maxDate - minDate;
            
            if (timeDifference.TotalDays > 365)
            {
                return DateTimeUtils.GenerateMonthlyDateArray(minDate.AddMonths(-1), maxDate);
            }
            else if (timeDifference.TotalDays > 70)
            {
                return DateTimeUtils.GenerateWeeklyDateArray(minDate.AddDays(-7), maxDate);
            }
            else if(timeDifference.TotalDays >= 2)
            {
                return DateTimeUtils.GenerateDailyDateArray(minDate.AddDays(-1), maxDate);
            }
            else if(timeDifference.TotalHours >= 2)
            {
                return DateTimeUtils.GenerateHourlyDateArray(minDate.AddHours(-1), maxDate);
            }
            else if(timeDifference.TotalMinutes >= 2)
            {
                return DateTimeUtils.GenerateMinutlyDateArray(minDate.AddMinutes(-1), maxDate);
            }
            else
            {
                return DateTimeUtils.GenerateSecondlyDateArray(minDate.AddSeconds(-1), maxDate);
            }
    }
    #endregion
    
    #region Loading / Saving

    public override void LoadDefaultData()
    {
        ClearContent();
    }

    /// <summary>
    /// Words must load before the daily data, because the daily refresh selects and marks words
    /// from _words; InitDone fires only after both.
    /// </summary>
    protected override void LoadProcess(string saveFolder)
    {
        LoadWordsLearnData(saveFolder);
        LoadDailyData(saveFolder);
        _initDone.OnNext(Unit.Default);
    }
    
    /// <summary>
    /// Any failure reading the daily file backs it up with a timestamp and resets the daily state,
    /// so the refresh below rebuilds today's list. The advice flag is kept only if the saved
    /// timestamp's date is today.
    /// </summary>
    private void LoadDailyData(string saveFolder)
    {
        var dailyData = $"{saveFolder}/{DailyTrackingFile}";
        try
        {
            var serializableDailyCheckData = JsonFileHelper.Load<SerializableDailyCheckData>(dailyData, _isEncrypted);
            _wordsToReviewToday = WordsToReviewToday.FromSerializableData(serializableDailyCheckData);
            _advicePopupShownToday = serializableDailyCheckData != null
                                     && DateTimeUtils.CreateFromSeconds(serializableDailyCheckData.T).Date.IsToday()
                                     && serializableDailyCheckData.W;
        }
        catch
        {
            FileUtils.BackupFileWithTimestamp(dailyData);
            _wordsToReviewToday = null;
            _advicePopupShownToday = false;
        }

        RefreshWordsToReviewTodayIfNeeded();
    }

    /// <summary>
    /// Returns early unless IsInitialized; rebuilds the daily list when stale, then calls
    /// MarkAsToReviewToday on its words.
    /// </summary>
    public void RefreshWordsToReviewTodayIfNeeded()
    {
        if(!IsInitialized()) return;
        RefreshDailyCheckIfNeeded();
        MarkWordsToReviewTodayIfNeeded();
    }

    public void MarkAdvicePopupAsShown()
    {
        _advicePopupShownToday = true;
        SaveDailyData();
    }

    /// <summary>
    /// Refreshes when there is no list, it was made on another day, it is empty, or in dev mode
    /// when elapsed seconds scaled by Multiplier exceed a day: with Multiplier 1440, 61 seconds
    /// give 87,840, above 86,400.
    /// </summary>
    private bool ShouldRefreshDailyCheck()
    {
        //Either null or wrong day
        return _wordsToReviewToday == null || 
               !_wordsToReviewToday.Time.IsToday() ||
               (_srsData.IsDevMode() && (DateTime.Now - _wordsToReviewToday.Time).TotalSeconds * _srsData.Multiplier > 24*3600) ||
               _wordsToReviewToday.Keys.IsNullOrEmpty();
    }

    /// <summary>
    /// Takes up to NumberOfReviewPerDay words that are eligible and not new, difficult ones first,
    /// then by nearest deadline, stamps the list with the current time and saves the daily file at
    /// once.
    /// </summary>
    private void RefreshDailyCheckIfNeeded()
    {
        if(!ShouldRefreshDailyCheck()) return;

        var nbOfWordsToShow = GameOptions.Instance.NumberOfReviewPerDay.Value;

        var words = _words.Values
            .Where(w => w.IsElligibleToReview && !w.IsNew())
            .OrderBy(w => w.IsDifficultWord() ? 0 : 1)
            .ThenBy(w => w.ReviewDeadline)
            .Take(nbOfWordsToShow)
            .Select(w => w.Key)
            .ToArray();

        _wordsToReviewToday = new WordsToReviewToday(DateTime.Now, words);
        SaveDailyData();
    }

    /// <summary>
    /// Keys that are no longer in _words are skipped.
    /// </summary>
    private void MarkWordsToReviewTodayIfNeeded()
    {
        if(_wordsToReviewToday == null || _wordsToReviewToday.Keys.IsNullOrEmpty()) return;
        
        foreach (var key in _wordsToReviewToday.Keys)
        {
            if (_words.TryGetValue(key, out var word))
            {
                word.MarkAsToReviewToday();
            }
        }
    }
    
    /// <summary>
    /// Each file loads on its own; a failing file is reported to analytics and the rest still load,
    /// while words added from it before the failure stay in memory.
    /// </summary>
    private void LoadWordsLearnData(string saveFolder)
    {
        saveFolder += $"/{WordsFolder}";
        if (!Directory.Exists(saveFolder))
        {
            Directory.CreateDirectory(saveFolder);
        }

        var savesPaths = FileUtils.GetFilesInFolderWithExtension(saveFolder, "data");
        if(savesPaths == null) return;
        foreach (var path in savesPaths)
        {
            try
            {
                LoadContentForSaveFile(path);
            }
            catch
            {
                AnalyticsManager.CurrentPlatform.LogEvent("Error_LearningWordsDataLoading");
            }
        }
    }

    /// <summary>
    /// AddWord replaces by key, so a key found in two files keeps the record loaded last.
    /// </summary>
    private void LoadContentForSaveFile(string path)
    {
        var wordsData = JsonFileHelper.Load<SerializableWordsDueDateSaveData>(path, _isEncrypted);
        if (wordsData != null && wordsData.W != null)
        {
            foreach (var dueDate in wordsData.W)
            {
                AddWord(WordToLearn.FromSerializableData(dueDate, _srsData));
            }
        }
    }
    
    /// <summary>
    /// Writes the daily file to the current save directory outside a full save, and returns
    /// silently when no directory is set.
    /// </summary>
    private void SaveDailyData()
    {
        var saveDirectory = GetCurrentSaveDirectory();
        if (saveDirectory.IsNullOrEmpty()) return;
        
        SaveDailyData(saveDirectory);
    }
    /// <summary>
    /// Word files are written only for dirty indexes; the daily file is written on every save.
    /// </summary>
    protected override void SaveProcess(string saveFolder)
    {
        SaveWordsLearnData(saveFolder);
        SaveDailyData(saveFolder);
    }

    private void SaveDailyData(string saveFolder)
    {
        // With no list, an empty record is still written so the advice flag persists.
        var data = _wordsToReviewToday == null ? new SerializableDailyCheckData() : _wordsToReviewToday.ToSerializableData();
        data.W = _advicePopupShownToday;
        var file = $"{saveFolder}/{DailyTrackingFile}";
        WriteData(file, data);
    }

    private void SaveWordsLearnData(string saveFolder)
    {
        saveFolder += $"/{WordsFolder}";
        
        //Write data for all dirty files
        foreach (var fileToWrite in _dirtyFiles.Distinct()) 
        {
            // Each dirty index writes its whole cluster to one file; indexes are marked only for
            // words already placed in a cluster.
            var wordsToWrite = _wordsClusteredDict[fileToWrite];
            WriteData(saveFolder, fileToWrite, wordsToWrite);
        }
    }

    private void WriteData(string saveFolder, int index, IEnumerable<WordToLearn> words)
    {
        // The name joins prefix, index and extension: index 2 becomes d_2.data inside the words
        // folder.
        var filePath = $"{saveFolder}/{FileNamePrefix}{index}{FileNameExtension}";
        var saveData = new SerializableWordsDueDateSaveData
        {
            W = words.Select(w => w.ToSerializableData()).ToArray()
        };
        WriteData(filePath, saveData);
    }
    
    public void WriteData(string fileFullPath, object data)
    {
        // Creates the parent folder first, since the words folder may not exist yet on a first
        // save.
        var folder = Path.GetDirectoryName(fileFullPath);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder!);
        }
        
        JsonFileHelper.WriteJson(data, fileFullPath, _isEncrypted);
    }
    
    /// <summary>
    /// Maps each word file path to its parsed content, or returns null when the folder or its file
    /// list is missing; there is no try/catch here, so a read failure reaches the caller.
    /// </summary>
    public Dictionary<string, SerializableWordsDueDateSaveData> ReadData(string saveFolder)
    {
        saveFolder += $"/{WordsFolder}";
        if (!Directory.Exists(saveFolder))
        {
           return null;
        }

        var savesPaths = FileUtils.GetFilesInFolderWithExtension(saveFolder, "data");
        if(savesPaths == null) return null;
        Dictionary<string, SerializableWordsDueDateSaveData> dictionary = new Dictionary<string, SerializableWordsDueDateSaveData>();
        foreach (var path in savesPaths)
        {
            var data = JsonFileHelper.Load<SerializableWordsDueDateSaveData>(path, _isEncrypted);
            dictionary[path] = data;
        }

        return dictionary;
    }

    /// <summary>
    /// A save counts as present once the words folder exists, even if it holds no files.
    /// </summary>
    public override bool SaveFileExists(string saveFolder) => Directory.Exists($"{saveFolder}/{WordsFolder}");
    public override bool CanDisplaySavefeedback() => true;
    /// <summary>
    /// Returns the text "null" when there is nothing to read; otherwise each file path on one line
    /// followed by its JSON.
    /// </summary>
    public override string ReadSaveFileContent(string saveFolder)
    {
        var data = ReadData(saveFolder);
        if(data == null) return "null";

        StringBuilder builder = new StringBuilder();
        foreach (var entry in data)
        {
            builder.AppendLine(entry.Key);
            builder.AppendLine(JsonFileHelper.Serialize(entry.Value));
        }
        
        return builder.ToString();
    }

    /// <summary>
    /// Empties the word maps and the dirty list; the daily list and advice flag are left as they
    /// are.
    /// </summary>
    protected override void ClearContent()
    {
        _words.Clear();
        _wordsClusteredDict.Clear();
        _dirtyFiles.Clear();
    }

    protected override void BackupSaveWithError(string saveDirectory)
    {
        return;
    }
    #endregion

    public override int LoadPriority => _loadPriority;
}
