/*
 * Scriptable asset for kanji calligraphy data that adds a serialized JapaneseWordDictionary to
 * GraphicsCharacterData.
 */
using Tools;
using UnityEngine;

namespace Japanese
{
    [CreateAssetMenu(menuName = "Scriptables/Japanese Calligraphy/Kanji Data")]
    public class GraphicsKanjiData : JapaneseCalligraphy.GraphicsCharacterData
    {
        [SerializeField] private JapaneseWordDictionary _dictionary = default;
    }
}
