/*
 * Builds NPC name dictionary entries from tab-separated rows: each entry's content is split on
 * tabs, and the Word and Furigana columns, looked up by their header names, go into an
 * NPCNameModel stored under the entry's key.
 */
using System;
using UnityEngine;
using Tools;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/NPC name dictionary")]
public class NPCNameDictionaryData : CSVDictionaryData
{
    private const string WordHeaderKey = "Word";
    private const string FuriganaHeaderKey = "Furigana";

    protected override char Separator => '\t';

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        var infoArray = content.Split(Separator);

        return new NPCNameModel(
            Key: key,
            Word: GetStringContent(WordHeaderKey, infoArray),
            Furigana: GetStringContent(FuriganaHeaderKey, infoArray)
        );
    }
}
