/// <summary>
/// Gathers string keys for specific dictionary entries, plus a set of word keys that have no main
/// example sentence. HasNoMainExempleSentence does an exact, case-sensitive lookup in that set.
/// </summary>
public static class DictionaryEntryKeys
{
    /// <summary>
    /// A HashSet gives constant-time checks. Keys that are not listed, including null, return
    /// false.
    /// </summary>
    private static readonly System.Collections.Generic.HashSet<string> NoExempleSentenceWordKeys = new()
    {
        "K00156", "K00157", "K00158", "K00159", "K00160", "K00161", "K00162", "K00163",
        "K00164", "K00165", "K00166", "K00167", "K00168", "K00169", "K00997", "K00998",
        "K00999", "K01000", "K01001", "K01002", "K01003", "K01004", "K01005", "K01006",
        "K01020", "K01022", "K01077", "K01082", "K01085", "K01087", "K01088"
    };

    /// <summary>
    /// Lets other code refer to particular entries by key. Particles with several uses, such as Ni
    /// and De, have one key per use.
    /// </summary>
    public const string Desu = "K00001";
    public const string Oishii = "K00191";
    public const string Suki = "K00111";
    public const string Ikimasu = "K00048";
    public const string Dehaarimasen = "K00002";
    public const string Wakarimashita = "K00203";
    public const string Prefecture = "K00082";
    public const string City = "K00076";
    public const string District = "K01051";
    public const string IruForTeForm = "K01062";
    public const string ToQuotation = "K00934";
    public const string KaraBecause = "K00273";
    public const string NiInterlocutor = "K00932";
    public const string NiLocation = "K00135";
    public const string DeMean = "K00310";
    public const string DeQuantity = "K00937";

    public static bool HasNoMainExempleSentence(string wordKey)
    {
        return NoExempleSentenceWordKeys.Contains(wordKey);
    }
}
