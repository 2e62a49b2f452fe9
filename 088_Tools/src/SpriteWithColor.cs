/*
 * Serializable pair of a sprite and a color, defaulting to white, whose public fields back the
 * ISprite and IColor interface properties.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [System.Serializable]
    public class SpriteWithColor : ISpriteWithColor
    {
        public Sprite Sprite;
        public Color Color = Color.white;
        
        Sprite ISprite.Sprite => Sprite;
        Color IColor.Color => Color;
        
        public SpriteWithColor() {}
        public SpriteWithColor(Sprite sprite, Color color) {
            Sprite = sprite;
            Color = color;
        }
    }
}
