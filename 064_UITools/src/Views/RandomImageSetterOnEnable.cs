/*
 * Every time the object is enabled, it assigns one sprite picked at random from the serialized
 * array to the image.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class RandomImageSetterOnEnable : BasicImage
    {
        [SerializeField] private Sprite[] _sprites;

        private void OnEnable()
        {
            var sprite = _sprites.PickOneRandomElement();
            SetSprite(sprite);
        }
    }
}
