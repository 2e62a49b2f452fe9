/*
 * ScriptableObject that turns tab-separated rows into JapaneseTextEntry objects keyed by row key.
 * Each entry carries its content string, its audio index and the shared furigana save data.
 */
using UnityEngine;
using Tools;

[CreateAssetMenu(menuName = "Scriptables/Japanese Texts")]
public class JapaneseTextData : CSVDictionaryData
{
    [SerializeField]
    private DictionaryData _wordDictionary;
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;
    [SerializeField]
    private NPCNameDictionaryData _npcNameDictionary;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedVerbs;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedAdjectives;
    
    private const string ContentKey = "Content";
    private const string IndexKey = "Index";
    /// <summary>
    /// A tab separator means commas inside the text content do not split columns.
    /// </summary>
    protected override char Separator { get { return '\t'; } }

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        // Splits the row content on tabs and reads the Content and Index columns by name through
        // the base class helpers.
        string[] parts = content.Split(Separator);
        return new JapaneseTextEntry(key, GetStringContent(ContentKey, parts), GetIntContent(IndexKey, parts), _furiganaSaveData);
    }
}
