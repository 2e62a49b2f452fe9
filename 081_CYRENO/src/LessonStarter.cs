/*
 * Starts its configured lesson through the lesson manager and answers saved completion queries for
 * it. As a trigger target it does nothing once the lesson is finished, though calling StartLesson
 * directly still starts it.
 */
using Tools;
using UnityEngine;

public class LessonStarter : MonoBehaviour, ITriggerable
{
	[SerializeField] private LessonData _minigameData;
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;

	public void StartLesson()
	{
		Singleton<LessonManager>.Instance.StartLesson(_minigameData);
	}

	public bool IsLessonFinished()
	{
		return _lessonSavedData.IsLessonFinished(_minigameData);
	}

	public bool IsLessonStarted()
	{
		return _lessonSavedData.IsLessonStarted(_minigameData);
	}

	public LessonData GetLessonData()
	{
		return _minigameData;
	}

	public void Trigger(GameObject source)
	{
		if (HasNoEffect())
			return;
		
		StartLesson();
	}

	public bool HasNoEffect()
	{
		return IsLessonFinished();
	}
}
