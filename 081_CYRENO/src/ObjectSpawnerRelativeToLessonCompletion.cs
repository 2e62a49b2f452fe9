/*
 * Shows or hides one object according to a lesson's saved completion at Start. If the lesson was
 * not yet complete, it updates again on the lesson's first successful finished event.
 */
using System;
using UniRx;
using UnityEngine;

public class ObjectSpawnerRelativeToLessonCompletion : MonoBehaviour
{
	[SerializeField] private GameObject _object;

	[SerializeField] private bool _isActiveAfterCompletion;

	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	[SerializeField] private LessonData _lessonData;
	
	private void Start()
	{
		bool isLessonCompleted = _lessonSavedData.IsLessonFinished(_lessonData);
		if(!isLessonCompleted)
		{
			LessonsEvents.Instance.OnLessonFinished.Where(p => p.Item1 && p.Item2 == _lessonData).Take(1)
			             .Subscribe(_ => { Refresh(true); })
			             .AddTo(gameObject);
		}
		
		Refresh(isLessonCompleted);
	}
	
	private void Refresh(bool isLessonCompleted)
	{
		_object.SetActive(ShouldBeActive(isLessonCompleted));
	}
	
	/// <summary>
	/// With the flag on, the object is hidden before completion and shown after. With it off, the
	/// reverse.
	/// </summary>
	private bool ShouldBeActive(bool isCompleted)
	{
		if (!isCompleted)
			return !_isActiveAfterCompletion;

		return _isActiveAfterCompletion;
	}
}
