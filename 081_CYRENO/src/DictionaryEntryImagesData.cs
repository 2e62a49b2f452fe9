/*
 * A ScriptableObject asset that maps string keys to sprites, each with an ambiguity flag. Lookups
 * scan the array in order and return the first element with a matching key. A missing key gives
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Images")]
public class DictionaryEntryImagesData : ScriptableObject
{
    [System.Serializable]
    public class Element
    {
        public string Key;
        public Sprite Image;
        public bool IsAmbiguous;
    }

    [SerializeField]
    private Element[] _images;

    public Element[] GetEntries()
    {
        return _images;
    }

    public Sprite GetImage(string key)
    {
        return _images.FirstOrDefault(e => e.Key == key)?.Image;
    }

    public Element GetImageElement(string key)
    {
        return _images.FirstOrDefault(e => e.Key == key);
    }
}
