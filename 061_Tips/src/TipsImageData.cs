/*
 * Maps tip keys to a sprite and tint through a serialized list, returning the first entry whose
 * key matches.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Tips
{
    [CreateAssetMenu(menuName = "Scriptables/Tips/Tips Images")]
    public class TipsImageData : ScriptableObject
    {
        [SerializeField]
        private KeyAndSprite[] _images;


        public (Sprite, Color) GetImage(string key)
        {
            var img = _images.FirstOrDefault(s => s.Key == key);
            // No match yields a null sprite and a default Color rather than an error.
            if (img == null)
                return (null, new Color());

            return (img.Sprite, img.Color);
        }

        [Serializable]
        class KeyAndSprite
        {
            public string Key;
            public Sprite Sprite;
            public Color Color = Color.white;
        }
    }
}
