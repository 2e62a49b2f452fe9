/*
 * Each time the object is enabled, it shows one sprite picked at random from the configured list.
 */
#nullable enable
using UnityEngine;
using Tools;

namespace UITools.Views
{
    internal sealed class RandomImageSetterOnEnable : BasicImage
    {
        [SerializeField] Sprite[] _sprites = null!;

        void OnEnable()
        {
            var randomSprite = _sprites.PickOneRandomElement();
            SetSprite(randomSprite);
        }
    }
}
