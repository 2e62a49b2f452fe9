/*
 * Plays the configured game sound on the sibling AudioSource whenever the current exercise
 * finishes. Any sound already playing is stopped first, so the new one starts from its beginning.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LessonMinigameCompletedSoundHandler : MonoBehaviour
{
    [SerializeField] private Tools.GameSound _sound;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        LessonsEvents.Instance.OnCurrentExerciceFinished
            .Subscribe(_ => { OnMinigameFinished(); })
            .AddTo(gameObject);
    }

    private void OnMinigameFinished()
    {
        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }

        _audioSource.PlayGameSound(_sound, true);
    }
}
