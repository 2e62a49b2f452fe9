/// <summary>
/// Maps conjugated forms to short tag strings. Audio tags reuse the text tags, and the polite
/// affirmative audio tag switches to the dictionary-form tag when isDesu is true.
/// </summary>
public static class ConjugatedFormTagConstants
{
    public static string GetTeFormTag() => "kv";
    public static string GetDictionaryFormTag() => "z";
    public static string GetPresentPoliteAffirmativeTag(bool isVerb) => isVerb ? "bv" : "ba";
    public static string GetDictionaryFormAudioTag() => GetDictionaryFormTag();

    public static string PresentPoliteNegativeAudioTag(bool isVerb) => isVerb ? "cv" : "ca";
    public static string GetPresentPoliteAffirmativeAudioTag(bool isVerb, bool isDesu) => isDesu
        ? GetDictionaryFormAudioTag()
        : GetPresentPoliteAffirmativeTag(isVerb);
}
