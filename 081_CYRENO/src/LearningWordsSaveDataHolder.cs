/*
 * Keeps per-word spaced-repetition records in memory and saves them as small JSON files, plus one
 * daily tracking file. Each key maps to a cluster index (its number after removing "K", divided by
 * 50). Add, remove and review calls update the word map and the cluster set together and put the
 * index in a dirty list, so saving rewrites one file per dirty index. Loading reads every cluster
 * file into the map, then restores or rebuilds today's review list, then emits InitDone. The query
 * methods derive counts, deadlines, orderings and a mastery-over-time series from the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

[CreateAssetMenu(menuName = "Scriptables/Save/Words Due Date")]
public class LearningWordsSaveDataHolder : BasicSaveData
{
	/// <summary>
	/// Passed to JsonFileHelper on every read and write of these files.
	/// </summary>
	[SerializeField] private bool _isEncrypted = true;

	[SerializeField]
	[Tooltip("Log the files content when they are read or written (only in DEV builds)")]
	private bool _enableLog = true;

	[SerializeField] private SRSData _srsData;
	[SerializeField] private JapaneseWordDictionary _wordDictionary;
	[SerializeField] private int _loadPriority;

	/// <summary>
	/// A key's file index is its number divided by this, so K0–K49 share file 0 and K50–K99 share
	/// file 1.
	/// </summary>
	private const int MaxWordsPerFile = 50;
	private const string WordsFolder = "D";
	private const string DailyTrackingFile = "wdt.data";
	private const string FileNamePrefix = "d_";
	private const string FileNameExtension = ".data";

	/// <summary>
	/// Main store keyed by word key; a word counts as unlocked exactly when its key is present
	/// here.
	/// </summary>
	private readonly Dictionary<string, WordToLearn> _words = new();
	/// <summary>
	/// Holds the same WordToLearn objects as _words, grouped by file index; saving writes each set
	/// as one file, so both collections must change together.
	/// </summary>
	private readonly Dictionary<int, HashSet<WordToLearn>> _wordsClusteredDict = new();
	private readonly List<int> _dirtyFiles = new();
	/// <summary>
	/// Today's review selection and the time it was made; null before loading or after the daily
	/// file fails to read.
	/// </summary>
	private WordsToReviewToday _wordsToReviewToday;

	private bool _advicePopupShownToday;

	private readonly Subject<string> _onDueDateChanged = new();
	private readonly Subject<Unit> _initDone = new();

	public int Count => _words.Count;

	/// <summary>
	/// Counts dictionary keys that give a file index, i.e. those that parse as an integer once "K"
	/// is removed.
	/// </summary>
	public int TotalLearnableWords => _wordDictionary.Keys.Count(k => IsImpactedByDueDate(k));
	public IObservable<string> OnDueDateChanged => _onDueDateChanged;

	public HashSet<string> GetWordLearnedKeys()
	{
		return _words.Keys.ToHashSet();
	}

	public IObservable<Unit> InitDone => _initDone;

	public IEnumerable<WordToLearn> GetAll()
	{
		return _words.Values;
	}

	/// <summary>
	/// Ignores words already present and keys with no file index; otherwise creates a fresh record,
	/// marks its file dirty, optionally saves, and emits the key.
	/// </summary>
	public void AddNewWord(string key, bool save)
	{
		if (IsUnlocked(key))
		{
			return;
		}

		if (!IsImpactedByDueDate(key))
		{
			return;
		}

		AddWord(new WordToLearn(key, _srsData));
		RefreshDirtyList(key);
		if (save)
		{
			Save();
		}

		_onDueDateChanged.OnNext(key);
	}

	public void RemoveWord(string key, bool save)
	{
		if (!IsUnlocked(key))
		{
			return;
		}

		// Removing from both collections makes the next save of that file leave the word out.
		_words.Remove(key);
		RemoveWordFromCluster(key);
		RefreshDirtyList(key);
		if (save)
		{
			Save();
		}
	}

	private void AddWord(WordToLearn word)
	{
		_words[word.Key] = word;
		AddWordToCluster(word);
	}

	private void AddWordToCluster(WordToLearn word)
	{
		// A key with no number gets -1 and stays only in _words, so it is never written to a file.
		var index = GetIndex(word.Key);
		if (index == -1)
		{
			return;
		}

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
		if (index == -1)
		{
			return;
		}

		if (_wordsClusteredDict.ContainsKey(index))
		{
			// The set is searched by key because only the key is given, not the stored object.
			var word = _wordsClusteredDict[index].FirstOrDefault(w => w.Key == key);
			if (word != null) _wordsClusteredDict[index].Remove(word);
		}
	}

	private void RefreshDirtyList(string key)
	{
		var index = GetIndex(key);
		// Skips -1 and indices already listed, so each file appears at most once.
		if (!_dirtyFiles.Contains(index) && index != -1)
		{
			_dirtyFiles.Add(index);
		}
	}

	public WordToLearn Get(string key)
	{
		return _words.GetValueOrDefault(key);
	}

	/// <summary>
	/// An unknown key is first added and then the call is repeated; the retry runs only if the add
	/// succeeded, so a key with no file index ends here instead of recursing.
	/// </summary>
	public void NotifySuccess(string key, bool isSuccess, bool save)
	{
		if (_words.TryGetValue(key, out var data))
		{
			var isNewMasteryPoint = data.AddReview(isSuccess);
			RefreshDirtyList(key);
			if (isNewMasteryPoint)
			{
				_onDueDateChanged.OnNext(key);
			}

			// Both flags must be true: a review with no new mastery point marks its file dirty but
			// does not save here.
			if (save & isNewMasteryPoint)
			{
				Save();
			}
		}
		else
		{
			AddNewWord(key, false);
			if (IsUnlocked(key)) NotifySuccess(key, isSuccess, save);
		}
	}

	private int GetIndex(string key)
	{
		// Replace strips every "K", not just a leading one. Example: "K123" gives 123, and 123 /
		// 50 = 2, so file d_2.data; a key that does not parse gives -1.
		if (int.TryParse(key.Replace("K", ""), out var keyNumber))
		{
			return keyNumber / MaxWordsPerFile;
		}
		return -1;
	}

	public TimeSpan GetClosestReviewDeadline()
	{
		if (_words.Count == 0)
		{
			// A negative span of one second signals that there are no words.
			return TimeSpan.FromSeconds(-1);
		}
		return _words.Min(entry => entry.Value.ReviewDeadline);
	}
	
	public DateTime GetClosestDueDateUtc()
	{
		if (_words.Count == 0)
		{
			return default;
		}
		return _words.Min(w => w.Value.GetLastDueDate());
	}

	public DictionaryEntry GetClosestWordToReview()
	{
		if (_words.Count == 0)
		{
			return null;
		}

		var entry = _words.OrderBy(w => w.Value.GetLastDueDate()).First();
		return _wordDictionary.Get(entry.Key);
	}

	public IEnumerable<WordToLearn> GetWordsByReviewDeadline()
	{
		// Sort order: words eligible today first, then new words, then difficult words, then the
		// earliest review deadline.
		return _words
			.Select(e => e.Value)
			.OrderBy(v => v.IsElligibleToReviewToday ? 0 : 1)
			.ThenBy(v => v.IsNew() ? 0 : 1)
			.ThenBy(v => v.IsDifficultWord() ? 0 : 1)
			.ThenBy(v => v.ReviewDeadline);
	}

	public bool IsImpactedByDueDate(string wordKey)
	{
		return GetIndex(wordKey) >= 0;
	}

	public bool IsUnlocked(string key)
	{
		return _words.ContainsKey(key);
	}

	public bool IsUnlocked(DictionaryEntry key)
	{
		return _words.ContainsKey(key);
	}

	/// <summary>
	/// With overlap allowed, a word counts if its flags include the status; without it, only its
	/// single highest-priority status is compared, so each word counts at most once.
	/// </summary>
	public int GetElementsCount(LearningStatus learningStatus, bool allowOverlap = true)
	{
		if (allowOverlap)
		{
			return _words.Count(e => e.Value.GetLearntStatus().HasFlag(learningStatus));
		}
		return _words.Count(e => e.Value.GetHighestPriorityLearnStatus() == learningStatus);
	}

	public int GetTotalMasteryPoints()
	{
		return _words.Sum(p => p.Value.GetMaxedMasteryPoints(false));
	}

	public LearningStatus GetLearningStatus(string wordKey)
	{
		if (_words.TryGetValue(wordKey, out var word))
		{
			return word.GetLearntStatus();
		}

		return LearningStatus.NotDiscovered;
	}

	public bool IsMastered(string wordKey)
	{
		return GetLearningStatus(wordKey).HasFlag(LearningStatus.Mastered);
	}
	
	public int GetMasteryLevel(string wordKey, bool isPrevious = false)
	{
		if (_words.TryGetValue(wordKey, out var word))
		{
			return word.GetMaxedMasteryPoints(isPrevious);
		}

		return 0;
	}

	public int GetWordsToReviewTodayTotalCount()
	{
		// Overlap is off, so no word is counted in both terms.
		return GetElementsCount(LearningStatus.ToReviewToday, false) + GetElementsCount(LearningStatus.New, false);
	}

	public int GetNewWordsLearntTodayCount()
	{
		return _words.Count(w => w.Value.DiscoveredDate.IsToday());
	}

	public bool CanShowRestAdvicePopup()
	{
		return !_advicePopupShownToday;
	}

	/// <summary>
	/// Returns nulls when there are no words or none has left the new state. Otherwise it spans
	/// from the earliest discovery to the latest review, and for each date sums every non-new
	/// word's mastery level from its latest record at or before that date, capped at
	/// MaxMasteryLevel.
	/// </summary>
	public (DateTime[] dates, double[] masterPoints) GetTotalMasteryProgress()
	{
		if (_words.Count == 0 || _words.All(w => w.Value.IsNew()))
		{
			return (null, null);
		}
		
		var minDate = _words.Min(e => e.Value.DiscoveredDate);
		var maxDate = _words.Max(e => e.Value.LastReviewedDate);
		
		var datesArray = GenerateDatesArray(minDate, maxDate);
		var datesCount = datesArray.Length;

		var masteryLevelSums = new double[datesCount];

		
		foreach (var word in _words.Values)
		{
			if (word.IsNew())
			{
				continue;
			}
			var index = -1;
			var totalHistoryCount = word.HistoryCount;
			WordDailyRecord previousRecord = null;
			
			// record is the next unread daily record; the loop below moves forward while its date
			// is at or before the boundary, leaving previousRecord as the latest record on or
			// before it.
			var record = word.GetDailyRecord(index + 1);// init first day
			// Slot 0 is never filled, so it stays 0; each generated date array starts one step
			// before minDate, so the first point is a zero baseline.
			for (var dateIndex = 1; dateIndex < datesCount; dateIndex++)
			{
				var periodEnd = datesArray[dateIndex];
				
				while (record != null && record.Date <= periodEnd)
				{
					index++;
					previousRecord = word.GetDailyRecord(index);
					record = word.GetDailyRecord(index + 1);
				}

				if (previousRecord != null)
				{
					var value = previousRecord.FloatMasteryLevel;
					masteryLevelSums[dateIndex] += Mathf.Min(value, _srsData.MaxMasteryLevel);	
				}
			}
		}

		return (datesArray, masteryLevelSums);
	}

	private DateTime[] GenerateDatesArray(DateTime minDate, DateTime maxDate)
	{
		// The step depends on the span: over 365 days monthly, over 70 weekly, at least 2 days
		// daily, then hourly, minutely, or by seconds. Example: 100 days gives weekly dates from
		// minDate minus 7 days.
		var diff = maxDate - minDate;

		if (diff.TotalDays > 365)
		{
			return DateTimeUtils.GenerateMonthlyDateArray(minDate.AddMonths(-1), maxDate);
		}

		if (diff.TotalDays > 70)
		{
			return DateTimeUtils.GenerateWeeklyDateArray(minDate.AddDays(-7), maxDate);
		}
		
		if (diff.TotalDays >= 2)
		{
			return DateTimeUtils.GenerateDailyDateArray(minDate.AddDays(-1), maxDate, 1);
		}
		
		if (diff.TotalHours >= 2)
		{
			return DateTimeUtils.GenerateHourlyDateArray(minDate.AddHours(-1), maxDate);
		}
		if (diff.TotalMinutes >= 2)
		{
			return DateTimeUtils.GenerateMinutlyDateArray(minDate.AddMinutes(-1), maxDate);
		}

		return DateTimeUtils.GenerateSecondlyDateArray(minDate.AddSeconds(-1), maxDate);
	}

	public override void LoadDefaultData()
	{
		ClearContent();
	}

	/// <summary>
	/// Words must load before daily data, because choosing today's review list reads _words;
	/// InitDone fires after both.
	/// </summary>
	protected override void LoadProcess(string saveFolder)
	{
		LoadWordsLearnData(saveFolder);
		LoadDailyData(saveFolder);
		_initDone.OnNext(Unit.Default);
	}

	private void LoadDailyData(string saveFolder)
	{
		try
		{
			var data = ReadFile<SerializableDailyCheckData>(saveFolder, DailyTrackingFile);
			_wordsToReviewToday = WordsToReviewToday.FromSerializableData(data);
			// The popup flag is restored only when the saved timestamp T falls today and W is set.
			_advicePopupShownToday = data != null && DateTimeUtils.CreateFromSeconds(data.T).Date.IsToday() && data.W;
		}
		catch
		{
			// An unreadable daily file is backed up and the selection cleared, so the refresh
			// below builds a new one.
			SaveStorage.Current.BackupFile(saveFolder, DailyTrackingFile);
			_wordsToReviewToday = null;
			_advicePopupShownToday = false;
		}
		RefreshWordsToReviewTodayIfNeeded();
	}

	public void RefreshWordsToReviewTodayIfNeeded()
	{
		// Does nothing until the base class reports initialization.
		if (!IsInitialized())
		{
			return;
		}
		RefreshDailyCheckIfNeeded();
		MarkWordsToReviewTodayIfNeeded();
	}

	public void MarkAdvicePopupAsShown()
	{
		_advicePopupShownToday = true;
		SaveDailyData();
	}

	private bool ShouldRefreshDailyCheck()
	{
		// A refresh is needed when there is no selection, it was made on an earlier day, in dev
		// mode a scaled day has passed, or the list is empty.
		if (_wordsToReviewToday == null || !_wordsToReviewToday.Time.IsToday())
		{
			return true;
		}

		if (_srsData.IsDevMode())
		{
			var diff = DateTime.Now - _wordsToReviewToday.Time;
			// Elapsed seconds times Multiplier must exceed 86400; e.g. with Multiplier 1440 that
			// happens after 60 real seconds.
			if (diff.TotalSeconds * _srsData.Multiplier > TimeSpan.FromDays(1).TotalSeconds)
			{
				return true;
			}
		}

		if (_wordsToReviewToday.Keys.IsNullOrEmpty())
		{
			return true;
		}

		return false;
	}

	private void RefreshDailyCheckIfNeeded()
	{
		if (!ShouldRefreshDailyCheck())
		{
			return;
		}

		// Takes up to this many eligible, non-new words, difficult ones first, then by earliest
		// deadline, and saves the result at once.
		var numberOfReviewPerDay = GameOptions.Instance.NumberOfReviewPerDay.Value;

		var keys = _words.Values
			.Where(w => w.IsElligibleToReview && !w.IsNew())
			.OrderBy(w => w.IsDifficultWord() ? 0 : 1)
			.ThenBy(w => w.ReviewDeadline)
			.Take(numberOfReviewPerDay)
			.Select(w => w.Key)
			.ToArray();

		_wordsToReviewToday = new WordsToReviewToday(DateTime.Now, keys);
		SaveDailyData();
	}

	private void MarkWordsToReviewTodayIfNeeded()
	{
		if (_wordsToReviewToday == null || _wordsToReviewToday.Keys.IsNullOrEmpty())
		{
			return;
		}

		foreach (var key in _wordsToReviewToday.Keys)
		{
			// Keys no longer in _words are skipped.
			if (_words.TryGetValue(key, out var word))
			{
				word.MarkAsToReviewToday();	
			}
		}
	}

	private void LoadWordsLearnData(string saveFolder)
	{
		var files = GetWordsFiles(saveFolder);

		foreach (var file in files)
		{
			try
			{
				// A failing file is reported to analytics and skipped; the other files still load.
				LoadContentForSaveFile(saveFolder, file);
			}
			catch
			{
				AnalyticsManager.CurrentPlatform.LogEvent("Error_LearningWordsDataLoading");
			}
		}
	}

	private void LoadContentForSaveFile(string saveFolder, string file)
	{
		var data = ReadFile<SerializableWordsDueDateSaveData>(saveFolder, file);

		// Null data or a null W array adds nothing.
		if (data is { W: not null })
		{
			foreach (var word in data.W)
			{
				AddWord(WordToLearn.FromSerializableData(word, _srsData));
			}
		}
	}

	private void SaveDailyData()
	{
		var saveDirectory = GetCurrentSaveDirectory();
		// Nothing is written when no save directory is available.
		if (saveDirectory.IsNullOrEmpty())
		{
			return;
		}
		SaveDailyData(saveDirectory);
	}
	
	protected override void SaveProcess(string saveFolder)
	{
		SaveWordsLearnData(saveFolder);
		SaveDailyData(saveFolder);
	}

	private void SaveDailyData(string saveFolder)
	{
		// Without a selection, an empty record is written that still carries the popup flag.
		var data = _wordsToReviewToday == null ? new SerializableDailyCheckData() : _wordsToReviewToday.ToSerializableData();
		data.W = _advicePopupShownToday;
		WriteData(saveFolder, DailyTrackingFile, data);
	}

	private void SaveWordsLearnData(string saveFolder)
	{
		// save dirty files
		foreach (var index in _dirtyFiles.Distinct())
		{
			// The whole set for that index is rewritten, so the file holds every word of the
			// cluster, not just the changed ones.
			var words = _wordsClusteredDict[index];
			WriteData(saveFolder, index, words);
		}
	}

	private void WriteData(string saveFolder, int index, IEnumerable<WordToLearn> words)
	{
		// Example: index 2 becomes "D/d_2.data".
		var file = $"{WordsFolder}/{FileNamePrefix}{index}{FileNameExtension}";

		var data = new SerializableWordsDueDateSaveData
		{
			W = words.Select(w => w.ToSerializableData()).ToArray()
		};
		WriteData(saveFolder, file, data);
	}

	public void WriteData(string saveFolder, string file, object data)
	{
		var bytes = JsonFileHelper.ToJsonFileBytes(data, $"{saveFolder}/{file}", _isEncrypted, false, _enableLog);
		SaveStorage.Current.WriteFile(saveFolder, file, bytes);
	}

	/// <summary>
	/// Returns null when there are no word files, otherwise a map from each file name to its parsed
	/// content; ReadSaveFileContent turns this into text.
	/// </summary>
	public Dictionary<string, SerializableWordsDueDateSaveData> ReadData(string saveFolder)
	{
		var files = GetWordsFiles(saveFolder);
		if (files.Count == 0)
		{
			return null;
		}

		var items = new Dictionary<string, SerializableWordsDueDateSaveData>();
		foreach (var file in files)
		{
			items[file] = ReadFile<SerializableWordsDueDateSaveData>(saveFolder, file);
		}

		return items;
	}

	public override bool SaveFileExists(string saveFolder)
	{
		var files = GetWordsFiles(saveFolder);
		return files.Count > 0;
	}

	private static List<string> GetWordsFiles(string saveFolder)
	{
		return SaveStorage.Current.ListFiles(saveFolder, WordsFolder)
			.Where(file => file.EndsWith(FileNameExtension, StringComparison.OrdinalIgnoreCase)).ToList();
	}

	private T ReadFile<T>(string saveFolder, string file)
	{
		return JsonFileHelper.Load<T>(SaveStorage.Current.ReadFile(saveFolder, file), _isEncrypted, false, $"{saveFolder}/{file}", _enableLog);
	}

	public override bool CanDisplaySavefeedback()
	{
		return true;
	}

	public override string ReadSaveFileContent(string saveFolder)
	{
		var data = ReadData(saveFolder);
		if (data == null)
		{
			// The literal "null" is returned when no word files exist.
			return "null";
		}

		var str = new System.Text.StringBuilder();

		foreach (var kv in data)
		{
			str.AppendLine(kv.Key);
			str.AppendLine(JsonFileHelper.Serialize(kv.Value, false));
		}

		return str.ToString();
	}

	/// <summary>
	/// Clears the words, the clusters and the dirty list; the daily selection and popup flag are
	/// left unchanged.
	/// </summary>
	protected override void ClearContent()
	{
		_words.Clear();
		_wordsClusteredDict.Clear();
		_dirtyFiles.Clear();
	}

	protected override void BackupSaveWithError(string saveDirectory)
	{
	}

	public override int LoadPriority => _loadPriority;
}
