/*
 * Plays the current entry's word audio automatically whenever the parent container's entry
 * changes, after a configurable frame throttle. When the new entry should not be voiced, it stops
 * whatever is playing instead.
 */
using AudioTools;
using UniRx;
using UnityEngine;

public class DictionaryEntryWordAutoAudioPlayer : MonoBehaviour, Tools.Interfaces.IAudioPlayer
{
    [SerializeField, Tooltip("Throttle value, in case data are set on the same frame, or multiple data are set at the same moment.")] private int _throttleFrame;
    [SerializeField] private bool _onlyIfReadingIsSameAsWord;
    private AudioSource _audioSource;
    private DictionaryEntryDataContainer _data;
    private readonly SerialDisposable _disposable = new();

    public bool IsPlayingAudio => _audioSource.isPlaying;

    private void Awake()
    {
        // The audio source comes from the parent VoiceAudioSourceHandler; with no handler the
        // field stays null.
        _audioSource = GetComponentInParent<VoiceAudioSourceHandler>()?.GetAudioSource();
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }

    private void OnEnable()
    {
        // With _throttleFrame set to 2, for example, entries set on consecutive frames are dropped
        // until two frames pass without a new one. Only the last entry is then played.
        _disposable.Disposable = _data.Property.ThrottleFrame(_throttleFrame, FrameCountType.EndOfFrame)
        .Subscribe(PlayWordSound);
    }
    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
    private void PlayWordSound(DictionaryEntry entry)
    {
        if (ShouldPlaySound(entry))
        {
            entry.PlayAudio(_audioSource);
            return;
        }
        // Stopping here means a null entry, or a filtered-out one, cuts off the previous entry's
        // audio.
        _audioSource.Stop();
    }

    private bool ShouldPlaySound(DictionaryEntry entry)
    {
        // Sound plays for any non-null entry unless _onlyIfReadingIsSameAsWord is set. In that
        // case the word's reading must match its written form.
        return entry != null && (!_onlyIfReadingIsSameAsWord || entry.Word.IsReadingSameAsWord);
    }
}
