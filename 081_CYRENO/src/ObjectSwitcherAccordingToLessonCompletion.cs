/*
 * If saved data marks the lesson finished at Awake, shows the completed object and hides the
 * other. Otherwise it shows the not-completed object and swaps them two frames after the first
 * successful finished event for that lesson.
 */
using UniRx;
using UnityEngine;

public class ObjectSwitcherAccordingToLessonCompletion : MonoBehaviour
{
	[SerializeField] private GameObject _notCompletedObject;
	[SerializeField] private GameObject _completedObject;

	[SerializeField] private LessonsSavedDataHolder _lessonSavedData;
	[SerializeField] private LessonData _lessonData;
	
	private void Awake()
	{
		if(_lessonSavedData.IsLessonFinished(_lessonData))
		{
			Switch(true);
			return;
		}
		
		LessonsEvents.Instance.OnLessonFinished.DelayFrame(2)
		             .Where(t=>t.Item1 && t.Item2 == _lessonData).Take(1)
		             .Subscribe(_ =>
		             {
			             Switch(true);
		             }).AddTo(gameObject);
		
		Switch(false);
	}
	
	private void Switch(bool isCompleted)
	{
		_completedObject.SetActive(isCompleted);
		_notCompletedObject.SetActive(!isCompleted);
	}
}
