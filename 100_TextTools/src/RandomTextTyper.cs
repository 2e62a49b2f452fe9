/*
 * Starting in Start, every _timePeriodSec seconds this picks one of the serialized strings at
 * random. The sibling TextTyper then types it with the configured speed multiplier. The interval
 * subscription ends with the game object.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools
{
    [RequireComponent(typeof(TextTyper))]
    internal sealed class RandomTextTyper : MonoBehaviour
    {
        [SerializeField] private float _timePeriodSec = 5;
        [SerializeField] private string[] _possibleTexts;
        [SerializeField] private float _typerSpeedMultiplier = 1;
        
        private TextTyper _typer;

        private void Awake()
        {
            _typer = GetComponent<TextTyper>();
        }

        private void Start()
        {
            // Observable.Interval first fires after one full period, so the first text appears
            // after 5 s with the default, not at start.
            Observable.Interval(TimeSpan.FromSeconds(_timePeriodSec))
                .Subscribe(_=>TypeRandomText())
                .AddTo(gameObject);
        }

        private void TypeRandomText()
        {
            var randomString = _possibleTexts.PickOneRandomElement();
            _typer.Type(randomString, false, false, _typerSpeedMultiplier, 0f);
        }
    }
}
