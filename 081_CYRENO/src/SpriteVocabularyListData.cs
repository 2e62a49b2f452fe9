/*
 * Maps sprites to word keys by combining a dictionary image asset with a hand-made list, building
 * the lookup lazily on first query. Null or unmapped sprites give an empty key.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Sprite Vocabulary List")]
public class SpriteVocabularyListData : ScriptableObject
{
    [SerializeField] private DictionaryEntryImagesData _dictionaryImages;
    [SerializeField] private SpriteWithVocabulary[] _data;
    private Dictionary<Sprite,string> _dictionary;

    public string GetWordKey(Sprite sprite)
    {
        // Built before the null check, so even a null query fills the lookup.
        if(_dictionary == null) 
            InitDictionary();
        if (sprite == null)
            return string.Empty;
        if (_dictionary.ContainsKey(sprite))
            return _dictionary[sprite];
        return string.Empty;
    }

    private void InitDictionary()
    {
        _dictionary = new Dictionary<Sprite, string>();
        foreach (var element in _dictionaryImages.GetEntries())
        {
            if(element.Image == null)
                continue;
            _dictionary[element.Image] = element.Key;
        }

        foreach (var t in _data)
        {
            if(t.Sprite == null)
                continue;
            // Runs after the image entries, so a list entry for the same sprite overrides the
            // image asset's key.
            _dictionary[t.Sprite] = t.WordKey;
        }
    }
    
    [System.Serializable]
    public class SpriteWithVocabulary
    {
        public Sprite Sprite;
        public string WordKey;
    }
}
