/*
 * Refreshes the dakuten entries in the kana list after the configured dakuten lesson or any word
 * lesson is completed.
 */
using UniRx;
using UnityEngine;

public class DakutenRefresherAfterLesson : MonoBehaviour
{
	[SerializeField] private WordsSavedDataHolder _wordSavedData;
	[SerializeField] private LessonsSavedDataHolder _lessons;
	[SerializeField] private LessonData _dakutenLesson;

	private void Start()
	{
		// Completions are throttled to the end of the frame before the refresh runs.
		_lessons.LessonCompletedObservable.Where(l => l == _dakutenLesson || l is WordLessonData).ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ => Refresh()).AddTo(gameObject);
	}

	private void Refresh()
	{
		_wordSavedData.RefreshDakutenInKanaListIfNeeded();
	}
}
