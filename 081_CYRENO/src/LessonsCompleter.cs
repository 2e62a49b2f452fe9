/*
 * As a trigger, marks every configured lesson complete and raises a finished event for each,
 * including ones already complete. It reports no effect when all lessons are finished, which also
 * holds for an empty array.
 */
using System.Linq;
using Tools;
using UnityEngine;

public sealed class LessonsCompleter : MonoBehaviour, ITriggerable
{
	[SerializeField] private LessonData[] _lessons;
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	
	private void CompleteLessons()
	{
		foreach (LessonData lesson in _lessons)
		{
			_lessonSavedData.CompleteLesson(lesson);
			LessonsEvents.Instance.LessonFinished(true, lesson);
		}
	}

	public bool HasNoEffect()
	{
		return _lessons.All(lesson => _lessonSavedData.IsLessonFinished(lesson));
	}

	public void Trigger(GameObject source)
	{
		CompleteLessons();
	}
}
