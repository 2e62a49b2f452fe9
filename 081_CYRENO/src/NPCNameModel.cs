/*
 * Represents an NPC name as a Japanese word with a reading, a localized "name" meaning, and voiced
 * audio loaded from an addressable keyed by Key under the NPC audio folder. Display text wraps
 * either the formatted furigana or the plain word in an n:Key link, optionally styled as NPC text.
 * The audio service is created lazily on the first playback and released by Dispose.
 */
using System;
using Japanese;
using Localization;
using TextTools;
using Tools;
using UnityEngine;

public record NPCNameModel : IJapaneseWordWithMeaning,IDisposable
{
    public string Key { get; init; }
    public string Word { get; init; }
    public string Furigana { get; init; }
    public string Meaning => new LocalizedString("Basic/Name");

    public string AudioFileName => Key;
    public string AudioFolder => "Assets/Audio/NPCs";
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath($"{AudioFolder}/{AudioFileName}");
    
    /// <summary>
    /// Created on the first PlayAudio call and then reused; Dispose and IsAudioBeingPlayed read the
    /// field directly, so they never create it.
    /// </summary>
    private AddressableAudioService AudioService => _audioService ??= new AddressableAudioService(AudioFileAddress);

    public string Reading => FuriganaUtils.GetReading(Word, Furigana);
    public string SecondaryReading => null;



    public string GetDisplayText() => ToDisplayString(true, false);
    public string GetText() => GetDisplayText();


    private AddressableAudioService _audioService;

    public NPCNameModel(string Key, string Word, string Furigana)
    {
        this.Key = Key;
        this.Word = Word;
        this.Furigana = Furigana;
    }

    public bool HasAudio() => true;
    
    public string ToDisplayString(bool showFurigana, bool withColor)
    {
        string value = showFurigana && !string.IsNullOrEmpty(Furigana)
            ? FuriganaUtils.FormatAllFurigana(Furigana, showFurigana)
            : Word;

        value = value.Link($"n:{Key}");
        return withColor ? value.WithStyle(TextStyle.NPC) : value;
    }

    public void PlayAudio(AudioSource audioSource) => AudioService.PlayAudio(audioSource);

    public void Dispose() => _audioService?.Dispose();
    public bool IsAudioBeingPlayed() => _audioService?.IsPlaying() ?? false;
}
