/*
 * Models one example sentence and its audio clip. Each sentence has a key, a display order, a
 * Japanese sentence shown with its saved furigana, an unlock value and the dictionary entry keys
 * it uses. The unlock value "default" marks sentences that are unlocked from the start and can
 * count as a word's main example. Meaning adds the politeness name and a contracted marker to the
 * base meaning. The audio service is built lazily from the key on the first play, so Dispose and
 * IsAudioBeingPlayed look at the backing field and never create a service just to answer.
 */
using Japanese;
using Localization;
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UnityEngine;

public record ExempleSentence
   (
    string Key,
    int DisplayOrder,
    string BaseMeaning,
    JapaneseSentence Sentence,
    string Unlock,
    string MainWordKey,
    HashSet<string> AllDictionaryEntryKeys,
    PolitnessLevel Politness,
    bool IsContracted,
    FuriganaSaveDataHolder FuriganaSaveData)
    : IGameText, IPlayableAudio
{
    private const string UnlockedByDefault = "default";
    public bool IsUnlockedByDefault => Unlock == UnlockedByDefault;
    /// <summary>
    /// True only for a default-unlocked sentence whose MainWordKey matches; a lesson-unlocked
    /// sentence is never main, even for its own main word.
    /// </summary>
    public bool IsMain(string wordKey) => (wordKey == MainWordKey) && IsUnlockedByDefault;

    /// <summary>
    /// Null when the politeness level should not appear in sentences, so Meaning shows no
    /// politeness part.
    /// </summary>
    private string MeaningSuffix => Politness.ShowInSentences ? Politness.GetName() : null;

    public string Meaning
    {
        get
        {
            if (IsContracted)
            {
                LocalizedString contracted = new("Basic/Contracted");
                return MeaningSuffix == null
                    ? $"{BaseMeaning} ({contracted})"
                    : $"{BaseMeaning} ({MeaningSuffix}, {contracted})";
            }
            else
            {
                return string.IsNullOrEmpty(MeaningSuffix)
                    ? BaseMeaning
                    : $"{BaseMeaning} ({MeaningSuffix})";
            }
        }
    }

    public string GetText()
    {
        return Sentence.ToDisplayString(FuriganaSaveData);
    }

    private AddressableAudioService _audioService;
    private AddressableAudioService AudioService => _audioService ??= new(AudioFileAddress);

    public string AudioFileName => Key;
    public string AudioFolder => "Assets/Audio/Sentences";
    /// <summary>
    /// The address is the short key of the folder path joined to the sentence key, so each
    /// sentence's clip must be stored under its own Key in that folder.
    /// </summary>
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath(AudioFolder + "/" + AudioFileName);
    public bool HasAudio() => true;
    public void PlayAudio(AudioSource audioSource) => AudioService.PlayAudio(audioSource);
    public void Dispose()
    {
        // No clip was ever played, so there is nothing to dispose.
        if (_audioService == null)
        {
            return;
        }
        AudioService.Dispose();
    }
    public bool IsAudioBeingPlayed()
    {
        if (_audioService == null)
        {
            return false;
        }
        return AudioService.IsPlaying();
    }
}
