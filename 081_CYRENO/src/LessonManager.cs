/*
 * Starts lessons as a singleton. Scene-based lessons load an additional scene and restore the
 * default music volume once it has loaded. Other lessons are initialised on the shared lesson data
 * with the lesson screen and published to the reactive container. They finish when that screen
 * leaves the UI stack.
 */
using Japanese.VirtualKeyboards;
using UniRx;
using UIFlow;
using UnityEngine;

[RequireComponent(typeof(ScreenFactory))]
[RequireComponent(typeof(LessonDataContainer))]
[RequireComponent(typeof(LessonReactiveDataContainer))]
public class LessonManager : Tools.Singleton<LessonManager>
{
	[SerializeField] private UIScreen _lessonScreen;
	
	/// <summary>
	/// Holds the single pending watch. Assigning a new one disposes the previous one, so starting
	/// another lesson drops the old finish or scene-load callback.
	/// </summary>
	private readonly SerialDisposable _screenStateDisposable = new SerialDisposable();

	private LessonDataContainer _data;
	private LessonReactiveDataContainer _lessonReactiveData;
	
	protected override bool Awake()
	{
		if (!base.Awake())
			return false;
		
		_data = GetComponent<LessonDataContainer>();
		_lessonReactiveData = GetComponent<LessonReactiveDataContainer>();
		_screenStateDisposable.AddTo(gameObject);
		
		return true;
	}

	public void StartLesson(LessonData lesson)
	{
		if (lesson is SceneRelatedLessonData sceneLesson)
		{
			_screenStateDisposable.Disposable = SceneTools.AdditionalSceneLoader.Instance
				.LoadAdditionalScene(sceneLesson.ScenePath, false).Take(1)
				.Subscribe(_ => { Tools.SingletonFromAsset<AudioTools.GameMusicPlayer>.Instance.RestoreDefaultVolume(); });
			return;
		}
		
		_data.InitLesson(lesson, _lessonScreen);
		_lessonReactiveData.SetValue(lesson);
		_screenStateDisposable.Disposable = _lessonScreen.IsInStack.Where(isInStack => !isInStack).Take(1).Subscribe(_ => { _data.FinishLesson(); });
	}
}
