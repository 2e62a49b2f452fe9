/*
 * Asset describing one body element: a key, its display text, and the sort order CharacterSkin
 * uses to layer the visible parts.
 */
using Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Body Element")]
    public class BodyElement : ScriptableObject
    {
        [SerializeField] private string _key = default;
        [SerializeField] private GameText _gameText = default;
        [SerializeField] private short _sortOrder = default;

        public GameText GetText()
        {
            return _gameText;
        }

        public short SortOrder => _sortOrder;
        public string Key => _key;
    }
}
