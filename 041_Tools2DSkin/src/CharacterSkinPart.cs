/*
 * One slot of a character skin: a skin element and a tint color, with subjects that report changes
 * to either. The setters fire only when the value actually differs. The copy constructor copies
 * the skin reference and the color but not the subscribers. The part also exposes the preview
 * sprite and the directional frames of its skin.
 */
using System;
using Tools2D.Direction;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    /// <summary>
    /// Represents one part of the skin with color
    /// </summary>
    [Serializable]
    public class CharacterSkinPart : ISpriteWithColor, IDirectionalAnimatedSprite
    {
        [SerializeField] private SkinElementData _skin;
        /// <summary>
        /// Defaults to white, so a part built without a color is untinted.
        /// </summary>
        [SerializeField] private Color _color = Color.white;
        private readonly Subject<Color> _colorChanged = new Subject<Color>();
        private readonly Subject<SkinElementData> _skinChanged = new Subject<SkinElementData>();

        public CharacterSkinPart()
        {
            
        }
        public CharacterSkinPart(SkinElementData skinElementData, Color color)
        {
            _skin = skinElementData;
            _color = color;
        }
        
        public CharacterSkinPart(CharacterSkinPart characterSkinPart)
        {
            _skin = characterSkinPart._skin;
            _color = characterSkinPart._color;
        }
        
        public Color GetColor()
        {
            return _color;
        }

        public void SetColor(Color color)
        {
            bool changed = color != _color;
            _color = color;
            if(changed)
                _colorChanged.OnNext(color);
        }

        public SkinElementData GetSkin()
        {
            return _skin;
        }

        public void SetSkin(SkinElementData skinElementData)
        {
            // Compares by reference, so setting the same skin again fires nothing.
            bool notify = skinElementData != _skin;
            _skin = skinElementData;
            if(notify)
                NotifySkinChange();
        }

        public IObservable<Color> ColorChanged()
        {
            return _colorChanged;
        }
        
        public IObservable<SkinElementData> SkinChanged()
        {
            return _skinChanged;
        }

        /// <summary>
        /// Public so the current skin can be announced again without changing it. It sends the skin
        /// held at that moment.
        /// </summary>
        public void NotifySkinChange()
        {
            _skinChanged.OnNext(_skin);
        }

        /// <summary>
        /// Null when the part has no skin; GetSprite below expects a skin to be set.
        /// </summary>
        public Sprite Sprite => _skin?.GetPreviewSprite();

        public Color Color => GetColor();

        public Sprite GetSprite(Direction2D direction, int frame)
        {
            return _skin.GetSprite(direction, frame);
        }
    }
}
