/*
 * Plays a wrong-answer sound whenever the parent text validator reports an incorrect answer,
 * listening only while enabled.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TextExerciceWrongAnswerSoundHandler : MonoBehaviour
{
    [SerializeField]
    AudioClip _wrongSound;

    AudioSource _source;

    readonly SerialDisposable _disposable = new SerialDisposable();

    void Awake()
    {
        _source = GetComponent<AudioSource>();
        _disposable.AddTo(gameObject);
    }

    void OnEnable()
    {
        // The validator is looked up again on every enable. Assigning the new subscription
        // disposes the old one.
        _disposable.Disposable = GetComponentInParent<LessonTextExerciceAnswerValidator>().OnAnswerGiven
            .Subscribe(answer =>
            {
                if (!answer.IsCorrect)
                {
                    _source.PlayOneShot(_wrongSound);
                }
            });
    }

    /// <summary>
    /// Stops listening while disabled. Destruction is also covered because the serial disposable is
    /// tied to the GameObject.
    /// </summary>
    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
