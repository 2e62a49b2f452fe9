/*
 * Every period, swaps in a text picked from a serialized list until the game object is destroyed.
 */
using UniRx;
using UnityEngine;
using Tools;
using System;

namespace TextTools.Views
{
    internal sealed class RandomTextSetter : BasicText
    {
        [SerializeField]
        private float _timePeriodSec = 5f;

        [SerializeField]
        private string[] _possibleTexts = default;

        private void Start()
        {
            // Interval's first tick comes one period after Start, so the text is untouched until
            // then.
            Observable.Interval(TimeSpan.FromSeconds(_timePeriodSec)).Subscribe(_ => 
            {
                SetRandomText();
            }).AddTo(gameObject);
        }

        private void SetRandomText()
        {
            var text = _possibleTexts.PickOneRandomElement();

            SetText(text);
        }
    }
}
