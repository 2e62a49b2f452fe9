/*
 * Shows a single kanji for the direction held by the parent DirectionDataContainer. It uses the
 * compass table when _isCardinal is set and the relative-direction table otherwise. The direction
 * is read once in Start, so later changes are not shown.
 */
using System.Collections.Generic;
using Tools2D.Direction;
using TextTools;

public class JapaneseKanjiFromDirectionText : BasicText
{
    private static readonly Dictionary<Direction2D, char> _cardinalKeys = new Dictionary<Direction2D, char>()
    {
        { Direction2D.Left, '西' },
        { Direction2D.Right, '東' },
        { Direction2D.Up, '北' },
        { Direction2D.Down, '南' },
    };
    private static readonly Dictionary<Direction2D, char> _directionKeys = new Dictionary<Direction2D, char>()
    {
        { Direction2D.Left, '左' },
        { Direction2D.Right, '右' },
        { Direction2D.Up, '上' },
        { Direction2D.Down, '下' },
    };


    [UnityEngine.SerializeField] private bool _isCardinal;

    private void Start()
    {
        var direction = GetComponentInParent<DirectionDataContainer>().DirectionProperty.Value;
        // Only the four listed directions have entries. Any other Direction2D value makes the
        // dictionary lookup throw KeyNotFoundException.
        var key = _isCardinal ? _cardinalKeys[direction] : _directionKeys[direction];
        SetText(key.ToString());
    }
}
