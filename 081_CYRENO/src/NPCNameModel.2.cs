/*
 * Describes an NPC name as a Japanese word with furigana, with a reading, a display string wrapped
 * in a link tagged by the key, and audio. The audio service is created lazily on the first
 * PlayAudio, from a short key built from the NPC audio folder and the key. Dispose and
 * IsAudioBeingPlayed act only on a service that already exists.
 */
using System;
using Japanese;
using TextTools;
using Tools;
using UnityEngine;

public record NPCNameModel(string Key, string Word, string Furigana) : IJapaneseWordWithMeaning, IDisposable
{
    public string Meaning => new Localization.LocalizedString("Basic/Name");

    public string AudioFileName => Key;
    public string AudioFolder => "Assets/Audio/NPCs";

    AddressableAudioService _audioService;
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath(AudioFolder + '/' + AudioFileName);
    AddressableAudioService AudioService => _audioService ?? (_audioService = new AddressableAudioService(AudioFileAddress));

    public string Reading => FuriganaUtils.GetReading(Word, Furigana);

    public string SecondaryReading => default;
    public string GetDisplayText() => ToDisplayString(true, false);

    public string GetText() => GetDisplayText();
    public bool HasAudio() => true;

    public string ToDisplayString(bool showFurigana, bool withColor)
    {
        // If furigana is not requested or is empty, the plain word is used. Otherwise
        // FormatAllFurigana builds the text from the furigana string.
        var coloredWord = (!showFurigana || string.IsNullOrEmpty(Furigana)) ? Word : FuriganaUtils.FormatAllFurigana(Furigana, showFurigana);

        // The link id is the letter n, a colon and the key, for example n:abc for the key abc.
        coloredWord = coloredWord.Link($"{'n'}:{Key}");

        return withColor ? coloredWord.WithStyle(TextStyle.NPC) : coloredWord;
    }

    public void PlayAudio(AudioSource audioSource) => AudioService.PlayAudio(audioSource);

    public void Dispose()
    {
        _audioService?.Dispose();
    }

    public bool IsAudioBeingPlayed() => _audioService?.IsPlaying() ?? false;
}
