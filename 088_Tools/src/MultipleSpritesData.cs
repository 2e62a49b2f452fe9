/*
 * Asset holding an ordered sprite array that is read by index.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Data/Multiple Sprites")]
    public class MultipleSpritesData : ScriptableObject
    {
        [SerializeField] private Sprite[] _sprites;

        public int N => _sprites.Length;
        
        /// <summary>
        /// The index must lie in 0 to N-1, or the array access throws.
        /// </summary>
        public Sprite GetSprite(int masteryLevel) => _sprites[masteryLevel];
    }
}
