/*
 * A button that plays the audio of the parent container's current entry through the nearest parent
 * AudioSource.
 */
using AudioTools;
using UITools;
using UnityEngine;
public class DictionaryEntryWordAudioButton : BasicButton
{
    private AudioSource _audioSource;
    private DictionaryEntryDataContainer _data;
    /// <summary>
    /// Both lookups run lazily on first use and are cached afterward, since ??= searches only while
    /// the field is null.
    /// </summary>
    private AudioSource AudioSource => _audioSource ??= GetComponentInParent<AudioSource>();
    private DictionaryEntryDataContainer Data => _data ??= GetComponentInParent<DictionaryEntryDataContainer>();
    protected override void ClickAction()
    {
        Data.Value.PlayAudio(AudioSource);
    }
}
