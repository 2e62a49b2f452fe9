/*
 * Fills the sibling DictionaryEntryDataContainer with the entry found under _key in a
 * JapaneseWordDictionary. When _key is set, the lookup runs in Awake. Otherwise Start runs it with
 * whatever _key holds then. _init prevents a second lookup.
 */
using Japanese; using Newtonsoft.Json; using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel; using UniRx;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class DictionaryEntryInitializer : MonoBehaviour
{
    [SerializeField]
    private string _key;

    [SerializeField]
    private JapaneseWordDictionary _dictionary;

    private bool _init;

    private void Awake()
    {
        if (string.IsNullOrEmpty(_key))
        {
            return;
        }
        Init();
    }

    private void Start()
    {
        if (!_init)
        {
            Init();
        }
    }

    private void Init()
    {
        var entry = _dictionary.Get(_key);
        GetComponent<DictionaryEntryDataContainer>().SetValue(entry, false);
        _init = true;
    }
}
