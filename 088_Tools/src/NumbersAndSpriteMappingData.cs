/*
 * Maps an integer to a list of sprites, one per decimal digit, with the minus sprite first for
 * negative numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/NumbersAndSpriteMappingData")]
    public class NumbersAndSpriteMappingData : ScriptableObject
    {
        [SerializeField]
        private Sprite _minusSprite;
        [SerializeField]
        private NumbersAndSprite[] _numbers;
        
        [System.Serializable]
        private class NumbersAndSprite
        {
            public uint Number;
            public Sprite Sprite;
        }

        public List<Sprite> GetSprites(int number)
        {
            var sprites = new List<Sprite>();

            if (number < 0)
            {
                sprites.Add(_minusSprite);
                number = -number;
            }
            
            var numberString = number.ToString();

            for (int i = 0; i < numberString.Length; i++)
            {
                // Subtracting '0' turns each character into its digit, so -305 gives the minus
                // sprite, then _numbers[3], _numbers[0] and _numbers[5]. The digit indexes the
                // array directly, so _numbers must be ordered 0 to 9, and the Number field is
                // never read.
                var digit = numberString[i] - '0';
                if (digit is >= 0 and <= 9)
                {
                    sprites.Add(_numbers[digit].Sprite);
                }
            }

            return sprites;
        }
    }
}
