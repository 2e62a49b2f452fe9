/*
 * Plays the configured sound each time the current lesson exercise finishes, cutting off anything
 * still playing on the AudioSource; Awake caches the source before Start subscribes.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(AudioSource))]
public class LessonMinigameCompletedSoundHandler : MonoBehaviour
{
    [SerializeField] private Tools.GameSound _sound;
    private AudioSource _audioSource;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // AddTo disposes the subscription when this GameObject is destroyed, so no callback
        // reaches a destroyed AudioSource.
        LessonsEvents.Instance.OnCurrentExerciceFinished
            .Subscribe(_ => OnMinigameFinished())
            .AddTo(gameObject);
    }

    private void OnMinigameFinished()
    {
        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }
        Tools.UnityExtensions.PlayGameSound(_audioSource, _sound, true);
    }
}
