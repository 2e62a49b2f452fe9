/*
 * Localizes a formation string in two steps. It first replaces the bracketed word key, "word" by
 * default, with the entry's word, then runs every element formatter in the held array in order,
 * each one substituting its own bracketed key.
 */
using System;
using System.Collections.Generic;
using Japanese;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Grammar Formation Element List")]
public class GrammarFormationLocalizer : StaticDataHolder<GrammarFormationElementLocalizationData[]>
{
    [SerializeField] private string _wordElementKey = "word";

    public string Format(string formationStr, DictionaryEntry entry)
    {
        formationStr = formationStr.Replace("[" + _wordElementKey + "]", entry.Word);
        foreach (var formatter in Value)
        {
            formationStr = formatter.Format(formationStr);
        }
        return formationStr;
    }
}
