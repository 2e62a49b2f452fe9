/*
 * Shows the current floor number as sprites and redraws whenever the ReactiveIntDataContainer
 * found on this object or a parent emits. The mapping asset turns the number into a sprite list. A
 * single sprite goes to the one-digit renderer; otherwise the two-digit container is shown and its
 * renderers get the first two sprites.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    internal sealed class FloorDisplayView : MonoBehaviour
    {
        [SerializeField]
        private NumbersAndSpriteMappingData _mappingData;

        [Header("Single Digit View")]
        [SerializeField]
        private SpriteRenderer _oneDigit;

        [Header("Two Digits View")]
        [SerializeField]
        private GameObject      _twoDigitsContainer;
        [SerializeField]
        private SpriteRenderer _twoDigitFirst;
        [SerializeField]
        private SpriteRenderer _twoDigitSecond;

        private void Start()
        {
            GetComponentInParent<ReactiveIntDataContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);

        }

        private void RefreshView(int floor)
        {
            var sprites = _mappingData.GetSprites(floor);
            if(sprites.Count == 1)
            {
                ShowTwoNumbers(false);
                _oneDigit.sprite = sprites[0];

            }
            else
            {
                ShowTwoNumbers(true);
                _twoDigitFirst.sprite = sprites[0];
                _twoDigitSecond.sprite = sprites[1];
            }
        }

        /// <summary>
        /// The two layouts are toggled as opposites, so exactly one of them is visible after each
        /// refresh.
        /// </summary>
        private void ShowTwoNumbers(bool show)
        {
            _twoDigitsContainer.SetActive(show);
            _oneDigit.enabled = !show;
        }
    }
}
