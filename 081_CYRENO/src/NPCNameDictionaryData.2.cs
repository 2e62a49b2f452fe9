/*
 * Dictionary asset that splits tab-separated rows and builds an NPCNameModel from each key plus
 * its Word and Furigana columns.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/NPC name dictionary")]
public class NPCNameDictionaryData : CSVDictionaryData
{
    private const string WordHeaderKey = "Word";
    private const string FuriganaHeaderKey = "Furigana";

    protected override char Separator => '\t';

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        string[] headers = content.Split(Separator);
        return new NPCNameModel
        (
            key,
            GetStringContent(WordHeaderKey, headers),
            GetStringContent(FuriganaHeaderKey, headers)
        );        
    }
}
