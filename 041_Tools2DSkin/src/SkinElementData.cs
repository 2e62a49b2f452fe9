/*
 * Asset describing one wearable skin element: its key, display name, the body element it dresses,
 * per-direction sprite arrays and the body elements it overrides. Animators call GetSprite with a
 * direction and a running frame number, and GetSprites picks the array. When no left sprites
 * exist, it reuses the right-facing sprites for left, and ShouldFlip tells the caller to mirror
 * them in that case. An element with no down sprites counts as empty and sorts at zero.
 */
using DevConsole;
using Tools;
using Tools.Interfaces;
using Tools2D.Direction;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Skin Element")]
    public class SkinElementData : ScriptableObject, IDirectionalAnimatedSprite, IKey
    {
        public const int SpriteSheetColums = 3;
        
        [Header("General")]
        [SerializeField]
        private string _key = default;

        [SerializeField]
        private GameText _displayName = default;

        [SerializeField]
        private BodyElement _bodyElement = default;
        public BodyElement BodyElement => _bodyElement;

        [Header("Sprites")]
        [SerializeField]
        private Sprite[] _down = default;
        [SerializeField]
        private Sprite[] _right = default;
        [SerializeField]
        private Sprite[] _up = default;
        [SerializeField, Tooltip("If not defined, flip the right sprite")]
        private Sprite[] _left = default;
        
        [SerializeField]
        private BodyElement[] _overrideElements = default;

        [Header("Optional")]
        [SerializeField]
        private Sprite _overridePreviewSprite = default;

        public string Key => _key;

        /// <summary>
        /// Emptiness is judged by the down sprites alone, even if other directions have sprites.
        /// </summary>
        public bool IsEmpty()
        {
            return _down == null || _down.Length == 0;
        }

        /// <summary>
        /// Preference order is the explicit preview sprite, then the first down frame, else null.
        /// </summary>
        public Sprite GetPreviewSprite()
        {
            if (_overridePreviewSprite != null)
            {
                return _overridePreviewSprite;
            }
            if (! _down.IsNullOrEmpty())
            {
                return _down[0];
            }
            return null;
        }

        private Sprite[] GetSprites(Direction2D direction)
        {
            switch (direction)
            {
                case Direction2D.Down:
                    return _down;
                case Direction2D.Right:
                    return _right;
                case Direction2D.Up:
                    return _up;
                case Direction2D.Left:
                    if (!ShouldFlip(direction))
                    {
                        return _left;
                    }
                    return _right;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True only for Left when the left sprites are null or empty, matching the right-array
        /// fallback in GetSprites.
        /// </summary>
        public bool ShouldFlip(Direction2D direction)
        {
            return direction == Direction2D.Left && _left.IsNullOrEmpty();
        }

        public Sprite GetSprite(Direction2D direction, int frame)
        {
            var sprites = GetSprites(direction);
            if (sprites.IsNullOrEmpty())
            {
                return null;
            }
            // A single sprite is static, whatever the frame.
            if (sprites.Length == 1)
            {
                return sprites[0];
            }
            // Frames map to sprite indices in a four-step cycle 0,1,0,2, returning to index 0
            // between the two other poses. For example, frame 6 gives remainder 2, shown as index
            // 0, and frame 7 gives remainder 3, shown as index 2.
            var remainder = frame % 4;
            if (remainder == 2)
            {
                remainder = 0;
            }
            if (remainder == 3)
            {
                remainder = 2;
            }
            return sprites[remainder];
        }

        public int GetSortOrder()
        {
            if (!IsEmpty())
            {
                return BodyElement.SortOrder;
            }
            return 0;
        }
        
        public BodyElement[] GetOverridedElements()
        {
            return _overrideElements;
        }
    }
}
