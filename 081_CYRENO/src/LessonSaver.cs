/*
 * Two frames after each lesson-finished event, saves the finished lesson's progress using the
 * exercise sequence held by the sibling lesson data container. The tuple's second item is the
 * lesson.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LessonDataContainer))]
public class LessonSaver : MonoBehaviour
{
	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	private LessonDataContainer _lessonData;
	
	private void Start()
	{
		_lessonData = GetComponent<LessonDataContainer>();
				
		LessonsEvents.Instance.OnLessonFinished
		              .DelayFrame(2)
		              .Subscribe(tuple => { OnLessonFinished(tuple.Item2); })
		              .AddTo(gameObject);
	}

	private void OnLessonFinished(LessonData lessonData)
	{
		var exerciceSequence = _lessonData.ExerciceSequence;
		_lessonSavedData.SaveLessonProgress(lessonData, exerciceSequence);
	}
}
