/*
 * Plays the current lesson's music when the lesson data container reports the Started state. On
 * any lesson-finished event it stops the music, but only if the track playing is still that
 * lesson's.
 */
using AudioTools;
using UniRx;
using UnityEngine;

internal sealed class LessonMusicPlayer : MonoBehaviour
{
	private LessonDataContainer _data;

	private void Awake()
	{
		_data = GetComponentInParent<LessonDataContainer>();

		_data.CurrentLessonState.Where(state => state == LessonState.Started).Subscribe(_ => { OnStarted(); }).AddTo(gameObject);
		LessonsEvents.Instance.OnLessonFinished.Subscribe(_ => { OnFinished(); }).AddTo(gameObject);
	}

	private void OnStarted()
	{
		Tools.AssetReferenceAudio musicRef = _data.LessonData?.MusicRef;
		Tools.SingletonFromAsset<GameMusicPlayer>.Instance.PlayMusic(musicRef);
	}
	
	private void OnFinished()
	{
		if (Tools.SingletonFromAsset<GameMusicPlayer>.Instance == null)
			return;
		
		// Comparing with the current track keeps music started elsewhere after the lesson from
		// being cut off.
		if(_data.LessonData?.MusicRef == Tools.SingletonFromAsset<GameMusicPlayer>.Instance?.GetCurrentMusic())
			Tools.SingletonFromAsset<GameMusicPlayer>.Instance?.Stop(_data.LessonData?.MusicRef);
	}
}
