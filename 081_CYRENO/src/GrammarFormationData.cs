/*
 * Turns tab-separated rows into GrammarFormation objects. Each object takes the formation text,
 * the main word key and a comma-separated list of other word keys from the columns named
 * Formation, Word and OtherKeys.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Grammar Formations")]
public class GrammarFormationData : CSVDictionaryData
{
    private const char OtherKeysSeparator = ',';

    private const string FormationHeaderKey = "Formation";
    private const string WordHeaderKey = "Word";
    private const string OtherKeysHeaderKey = "OtherKeys";

    [SerializeField] private DictionaryData _words;

    protected override char Separator => '\t';

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        // The row content is split with the same tab separator as the file, and the resulting
        // cells are passed to GetStringContent together with each header key.
        var splitContent = content.Split(Separator);
        return new GrammarFormation(
            GetStringContent(FormationHeaderKey, splitContent),
            GetStringContent(WordHeaderKey, splitContent),
            GetOtherKeys(splitContent)
        );
    }

    private string[] GetOtherKeys(string[] splitContent)
    {
        string otherKeys = GetStringContent(OtherKeysHeaderKey, splitContent);

        var splitOtherKeys = otherKeys.Split(OtherKeysSeparator);
        var parsedOtherKeys = new List<string>();
        foreach (var str in splitOtherKeys)
        {
            var trimmedStr = str.Trim();
            // Each key is trimmed, and blank keys and keys equal to "0" are dropped. For example,
            // the cell " a, ,0,b" gives the keys a and b.
            if (string.IsNullOrEmpty(trimmedStr) || trimmedStr == "0")
            {
                continue;
            }
            parsedOtherKeys.Add(trimmedStr);
        }
        return parsedOtherKeys.ToArray();
    }
}
