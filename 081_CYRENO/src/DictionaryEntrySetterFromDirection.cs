/*
 * Fills the container on the same object with a dictionary entry chosen by the direction held in
 * the direction container. One of two fixed key tables is used, depending on _isCardinal. This
 * happens once, in Start, so a later direction change does not update the entry.
 */
using System.Collections.Generic;
using Tools2D.Direction;
using TextTools;
using UnityEngine;

[RequireComponent(typeof(DirectionDataContainer))]
[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class DictionaryEntrySetterFromDirection : MonoBehaviour
{
    /// <summary>
    /// Keys passed to the word dictionary when _isCardinal is false; each of the four directions
    /// has its own key.
    /// </summary>
    private static readonly Dictionary<Direction2D, string> _directionKeys = new()
    {
        { Direction2D.Up, "K00101" },
        { Direction2D.Down, "K00102" },
        { Direction2D.Left, "K00098" },
        { Direction2D.Right, "K00099" },
    };
    /// <summary>
    /// Keys used instead when _isCardinal is true.
    /// </summary>
    private static readonly Dictionary<Direction2D, string> _cardinalKeys = new()
    {
        { Direction2D.Up, "K00121" },
        { Direction2D.Down, "K00120" },
        { Direction2D.Left, "K00123" },
        { Direction2D.Right, "K00122" },
    };

    [SerializeField] private bool _isCardinal;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    private void Start()
    {
        Init();
    }
    private void Init()
    {
        var direction = GetComponent<DirectionDataContainer>().DirectionProperty.Value;
        GetComponent<DictionaryEntryDataContainer>().SetValue(_dictionary.Get(GetEntryKey(direction)));
    }
    /// <summary>
    /// Only Up, Down, Left and Right have keys. Any other Direction2D value makes the dictionary
    /// indexer throw KeyNotFoundException.
    /// </summary>
    private string GetEntryKey(Direction2D direction)
    {
        if (!_isCardinal)
        {
            return _directionKeys[direction];
        }
        return _cardinalKeys[direction];
    }
}
