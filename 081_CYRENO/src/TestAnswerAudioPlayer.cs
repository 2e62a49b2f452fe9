/*
 * Plays question and answer audio through one AudioSource, driven by two streams on the parent
 * TestDataContainer. A new non-null question cancels any pending answer playback, stops the
 * current sound and plays the statement if it is playable audio. An answer whose result is
 * displayed starts a coroutine that waits, then plays the word's audio once the source is quiet.
 */
using Tools.Interfaces;
using UniRx;

[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class TestAnswerAudioPlayer : UnityEngine.MonoBehaviour, IAudioPlayer
{
    public TestAnswerAudioPlayer()
    {
    }
    private TestDataContainer _data;
    private UnityEngine.AudioSource _audioSource;


    public bool IsPlayingAudio { get => _audioSource.isPlaying; }

    private void Awake()
    {
        // Both lookups run in Awake so Start can subscribe to the container's streams.
        _data = GetComponentInParent<TestDataContainer>();
        _audioSource = GetComponent<UnityEngine.AudioSource>();
    }

    private void Start()
    {
        _data.CurrentQuestion
            .Where(q => q != null)
            .Subscribe(OnNewQuestionStarted)
            .AddTo(gameObject);

        _data.LastAnswer
            .Where(answer => answer != null && answer.DisplayResult)
            .Subscribe(OnAnswer)
            .AddTo(gameObject);
    }

    private void OnNewQuestionStarted(TestQuestion q)
    {
        // Cancelling the coroutine keeps a delayed answer sound from the previous question from
        // playing over the new statement.
        StopAllCoroutines();
        _audioSource.Stop();

        if(q.Statement is IPlayableAudio p)
            p.PlayAudio(_audioSource);
    }

    private void OnDisable()
    {
        _audioSource.Stop();
    }

    private void OnAnswer(TestAnswer answer)
    {
        StopAllCoroutines();

        if (_data.CurrentTestedWord == null)
            return;

        if (_data.CurrentQuestion.Value == null || _data.CurrentQuestion.Value.Answer is ISentenceAnswer)
            return;

        StartCoroutine(WaitForPreviousAudioToFinishToPlaySound());
    }

    private IPlayableAudio GetAudioPlayable()
    {
        if (_data.CurrentTestedWord == null)
            return null;

        if (_data.CurrentQuestion.Value == null || _data.CurrentQuestion.Value.Answer is ISentenceAnswer)
            return null;

        // Word-related questions play their own word rather than the currently tested word.
        if (_data.CurrentQuestion.Value is Japanese.IJapaneseWordRelated wordRelated)
            return wordRelated.JapaneseWord;

        return _data.CurrentTestedWord;
    }

    private System.Collections.IEnumerator WaitForPreviousAudioToFinishToPlaySound()
    {
        yield return new UnityEngine.WaitForSeconds(0.2f);

        // After the 0.2 second delay, this polls once per frame, so the answer audio never cuts
        // off the statement audio.
        while (_audioSource.isPlaying)
            yield return null;

        // The conditions are checked again after the wait; a null result plays nothing.
        if (GetAudioPlayable() is IPlayableAudio p)
            p.PlayAudio(_audioSource);
    }
}
