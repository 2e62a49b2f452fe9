/*
 * Keeps lesson progress in a save asset: completed lesson keys in a set and partly done lessons by
 * key, serialised to the compact C and R arrays. SaveLessonProgress routes a fully finished
 * sequence to CompleteLesson. CompleteLesson moves the key from running to completed, emits
 * LessonCompletedObservable and saves. Finished lessons ignore further progress. Queries resolve
 * keys back to lessons through the game lesson list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

[System.Serializable]
public class SerializableRunningLessonData
{
	public string K; // LessonKEY
	public int N; // Not finished exercice count
	public int T; // Total exercice count
}

[System.Serializable]
public class SerializableLessonsSavedData
{
	public string[] C; // Completed lessons keys
	public SerializableRunningLessonData[] R; // Running lessons
}

[CreateAssetMenu(menuName = "Scriptables/Save/Lesson")]
public class LessonsSavedDataHolder : JsonBasedSaveData<SerializableLessonsSavedData>
{
	[SerializeField] private LessonDataList _gameLessons;
	
	private readonly HashSet<string> _completedLessons = new HashSet<string>();
	private readonly Dictionary<string, LessonSavedData> _runningLessons = new Dictionary<string, LessonSavedData>();
	
	private readonly Subject<LessonData> _lessonCompleted = new Subject<LessonData>();
	public IObservable<LessonData> LessonCompletedObservable => _lessonCompleted;
	
	public void CompleteLesson(LessonData lessonData, bool save = true)
	{
		// Returning early keeps a repeated completion from firing the subject or saving again.
		// Passing save as false lets callers defer the write.
		if (IsLessonFinished(lessonData))
			return;
		
		_runningLessons.Remove(lessonData.Key);
		_completedLessons.Add(lessonData.Key);
		
		_lessonCompleted.OnNext(lessonData);
		
		if(save)
			Save();
	}

	public void SaveLessonProgress(LessonData lessonData, ExerciceSequence minigameSequence)
	{
		if (IsLessonFinished(lessonData))
			return;
		
		int exerciceFinished = minigameSequence.GetFinishedCount();
		int exerciceCount = minigameSequence.Count;
		
		// For example, 3 of 3 finished completes the lesson, while 2 of 5 stores or replaces the
		// running entry for that key.
		if (exerciceFinished == exerciceCount)
		{
			CompleteLesson(lessonData);
			return;
		}

		LessonSavedData data = new LessonSavedData(lessonData.Key, exerciceFinished, exerciceCount);
		_runningLessons[lessonData.Key] = data;
		
		Save();
	}

	public LessonSavedData GetNotCompletedLesson(string key)
	{
		if (_runningLessons.TryGetValue(key, out var lesson))
			return lesson;
		
		return null;
	}

	public bool IsLessonStarted(LessonData lessonData)
	{
		return IsLessonStarted(lessonData.Key);
	}
	
	public bool IsLessonFinished(LessonData lessonData)
	{
		return IsLessonFinished(lessonData.Key);
	}

	public bool IsLessonStarted(string key)
	{
		// A finished lesson counts as started too.
		return _runningLessons.ContainsKey(key) || IsLessonFinished(key);
	}

	public bool IsLessonFinished(string key)
	{
		return _completedLessons.Contains(key);
	}
	
	public float GetLessonProgress(LessonData lessonData)
	{
		// Completion takes precedence over any running entry, so a key present in both reports 1.
		// Keys in neither report 0.
		if (IsLessonFinished(lessonData.Key))
			return 1;
		
		if(!_runningLessons.ContainsKey(lessonData.Key))
			return 0;
		
		return _runningLessons[lessonData.Key].GetProgressPrc();
	}

	public LessonData[] GetLessonsFinished()
	{
		// The result is the set's enumeration order reversed. GetWordLessonsFinished keeps only
		// lessons that resolve to word lessons, which also drops any null result.
		return _completedLessons.Select(key => _gameLessons.GetLesson(key)).Reverse().ToArray();
	}
	
	public WordLessonData[] GetWordLessonsFinished()
	{
		var notNullLessons = _completedLessons.Select(key => _gameLessons.GetLesson(key)).Where(lesson => lesson is WordLessonData);

		return notNullLessons.Cast<WordLessonData>().Reverse().ToArray();
	}

	#region Serialization

	public override void Load(SerializableLessonsSavedData data)
	{
		// Entries are added to the current collections. A repeated running key keeps the last
		// entry, and repeated completed keys collapse in the set.
		if (data.R != null)
		{
			foreach (var rawRunningLesson in data.R)
			{
				_runningLessons[rawRunningLesson.K] = LessonSavedData.FromSerializedData(rawRunningLesson);
			}
		}

		if (data.C != null)
		{
			foreach (var completedLessonKey in data.C)
			{
				_completedLessons.Add(completedLessonKey);
			}
		}
	}

	protected override SerializableLessonsSavedData ToSerializableData()
	{
		return new SerializableLessonsSavedData()
		{
			C = _completedLessons.Distinct().ToArray(),
			R = _runningLessons.Values.Select(v =>  v.ToSerializable()).ToArray()
		};
	}

	protected override void ClearContent()
	{
		_runningLessons.Clear();
		_completedLessons.Clear();
	}

	#endregion
}
