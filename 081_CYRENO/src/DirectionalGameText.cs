/*
 * Extends game text with an optional arrow sprite tag. The arrow follows the text for Right and
 * precedes it for Left, Top and Down. None returns the base text unchanged.
 */
using System;
using TextTools;
using Tools;
using UITools;
using UnityEngine;
using SpriteUtils = TextTools.SpriteUtils;


[Serializable]
public class DirectionalGameText : GameText
{
    [SerializeField] private Direction _direction;
    
    public override string ToString()
    {
        if (_direction == Direction.None)
            return base.ToString();
        if (_direction == Direction.Right)
            return $"{base.ToString()} {GetArrowText()}";
        return $"{GetArrowText()} {base.ToString()}";
    }

    private string GetArrowText()
    {
        switch (_direction)
        {
            case Direction.Down: return SpriteUtils.GetSprite("ArrowDown",ArrowColor);
            case Direction.Right: return SpriteUtils.GetSprite("ArrowRight",ArrowColor);
            case Direction.Left: return SpriteUtils.GetSprite("ArrowLeft",ArrowColor);
            case Direction.Top: return SpriteUtils.GetSprite("ArrowUp",ArrowColor);
            
            // Covers None and any value outside the enum; ToString already returns early for None,
            // so this is only a fallback.
            default: return "";
        }
    }

    /// <summary>
    /// Every arrow uses this one tint.
    /// </summary>
    private static readonly Color ArrowColor = Color.white;
    
    public enum Direction
    {
        None, Left, Right, Top, Down
    }
}
