/*
 * Represents one conjugated form of a Japanese word as a game entry. It passes the conjugated word
 * and furigana to the JapaneseWord base and adds the dictionary-form word, the conjugation form,
 * the entry type and category, a definition and an image. Display text is the base rendering
 * wrapped by Link with a tag-and-key id, and furigana is shown only when the furigana save data
 * allows it for WordDictionaryKey. Audio is found from the type's folder and the audio key; its
 * service is created on first use and released by Dispose.
 */
using Japanese;
using TextTools;
using Tools;
using Tools.Interfaces;
using UnityEngine;

public class ConjugatedEntry : JapaneseWord, IJapaneseWordWithMeaning, IGameText, IHasText, IKey, IPlayableAudio, IMeaning, IReading, IImage, IAudioFromResource, System.IDisposable
{
    public readonly JapaneseWord DictionaryForm;
    public readonly string       Key;
    public readonly string       AudioKey;
    public readonly string       Definition;
    public readonly string       WordDictionaryKey;
    public readonly ConjugationFormData           Form;
    public readonly ConjugableEntryType           Type;
    public readonly ConjugableEntryCategory Category;
    public          Sprite                        Image { get; }
    private         AddressableAudioService       _audioService;
    private readonly FuriganaSaveDataHolder       _furiganaSaveData;
    /// <summary>
    /// True when the conjugation is spelled the same as the dictionary form; only Word is compared,
    /// not furigana.
    /// </summary>
    public           bool                 IsSameAsDictionaryForm => Word == DictionaryForm.Word;
    public ConjugatedEntry(
        string                  key,
        string                  audioKey,
        string                  word,
        string                  furigana,
        string                  definition,
        string                  wordDictionaryKey,
        ConjugationFormData     form,
        ConjugableEntryType     type,
        ConjugableEntryCategory category,
        Sprite                  image,
        JapaneseWord            dictionaryForm,
        FuriganaSaveDataHolder  furiganaSaveData
    ) : base(
        word,
        furigana,
        null
    )
    {
        Key               = key;
        AudioKey          = audioKey;
        Definition        = definition;
        WordDictionaryKey = wordDictionaryKey;
        Form              = form;
        Type              = type;
        Category = category;
        Image             = image;
        DictionaryForm    = dictionaryForm;
        _furiganaSaveData = furiganaSaveData;
    }
    /// <summary>
    /// Created on first access and then reused, so the address is fixed from AudioFolder and
    /// AudioKey at that moment.
    /// </summary>
    private AddressableAudioService AudioService => _audioService ??= new AddressableAudioService(AudioFileAddress);
    public string GetText() => ToDisplayString(_furiganaSaveData.ShouldHaveFurigana(WordDictionaryKey), true);
    public char DictionaryTag => Type.DictionaryTag;

    /// <summary>
    /// The definition, then a &lt;br&gt; break, then the form's FullText styled as a conjugation.
    /// </summary>
    public string Meaning     => Definition + "<br>" + Form.FullText.WithStyle(TextStyle.Conjugation);

    public string AudioFolder => Type.AudioFolder;
    string        IJapaneseWordWithMeaning.Word     => Word;
    string        IJapaneseWordWithMeaning.Furigana => Furigana;

    string IKey.Key => Key;
    public string AudioFileName => AudioKey;
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath(AudioFolder + "/" + AudioFileName);

    /// <summary>
    /// The base always renders without colour. The link id joins DictionaryTag and Key with a
    /// colon, so tag 'a' and key "k1" give "a:k1".
    /// </summary>
    public string ToDisplayString(bool withFurigana, bool withColor)
        => base.ToDisplayString(withFurigana, false).Link(DictionaryTag + ":" + Key);
    

    /// <summary>
    /// The entry key appends the form's Tag, and the audio key appends its AudioTag. AudioTag falls
    /// back to Tag, so both keys are equal unless the form overrides its audio tag.
    /// </summary>
    public static string GenerateEntryKey(string conjugationKey, ConjugationFormData form)
        => conjugationKey + form.Tag;
    public static string GenerateEntryAudioKey(string conjugationKey, ConjugationFormData form)
        => conjugationKey + form.AudioTag;

    public void PlayAudio(AudioSource audioSource) => AudioService.PlayAudio(audioSource);
    
    public void Dispose()
    {
        // Null-conditional because the service exists only once audio has been requested.
        _audioService?.Dispose();
    }

#region Tag
    public bool HasAudio() => true;
    /// <summary>
    /// Checks the field first so that asking about playback never creates the audio service.
    /// </summary>
    public bool IsAudioBeingPlayed() => _audioService != null && AudioService.IsPlaying();
    
#endregion
}
