/*
 * Keeps at most one indicator child for the sibling LessonStarter's lesson. It is created at Start
 * and on refreshes while the lesson is unfinished and display is allowed. It is destroyed once the
 * saved data, or a finished event for that lesson, marks the lesson complete.
 */
using UniRx;
using UnityEngine;
using Tools;

[RequireComponent(typeof(LessonStarter))]
public class LessonVisualIndicatorSpawner : MonoBehaviour
{
	[SerializeField] private GameObject _indicatorPrefab;
	[SerializeField] private bool _hideIfLessonNotStarted;

	private LessonStarter _lessonStarter;
	private GameObject _indicator;

	protected virtual void Awake()
	{
		_lessonStarter = GetComponent<LessonStarter>();

		LessonsEvents.Instance.OnLessonFinished.Subscribe(tuple => { OnLessonFinished(tuple.Item1, tuple.Item2); }).AddTo(gameObject);
	}

	private void Start()
	{
		RefreshDisplayStatus();
	}

	private void OnLessonFinished(bool finished, LessonData lesson)
	{
		// Events for other lessons are ignored. An unfinished result re-checks display against
		// saved data.
		if (lesson != _lessonStarter.GetLessonData())
			return;
		
		if (finished)
		{
			DestroyIndicator();
		}
		else
		{
			RefreshDisplayStatus();
		}
	}
	
	protected virtual bool CanDisplayIndicator()
	{
		// With the flag off the indicator always qualifies. With it on, the lesson must be running
		// or finished in saved data.
		return !_hideIfLessonNotStarted || _lessonStarter.IsLessonStarted();
	}
		
	protected void RefreshDisplayStatus()
	{
		if (_lessonStarter.IsLessonFinished())
			DestroyIndicator();
		else
			SpawnIndicatorIfNeeded();
	}
	
	private void SpawnIndicatorIfNeeded()
	{
		if ( _indicator != null ||
		    !CanDisplayIndicator())
			return;

		_indicator = Instantiate(_indicatorPrefab, transform);
		
		var lessonDataHolder = _indicator.GetComponentInChildren<LessonReactiveDataContainer>();
		lessonDataHolder.SetValue(_lessonStarter.GetLessonData());
	}
	
	private void DestroyIndicator()
	{
		if (_indicator != null)
		{
			Destroy(_indicator);
		}
	}
}
