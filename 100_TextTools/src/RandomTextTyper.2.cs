/*
 * Makes the attached TextTyper type a randomly picked entry from _possibleTexts every
 * _timePeriodSec seconds, at the configured speed multiplier.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools {
    [RequireComponent(typeof(TextTyper))]
    internal sealed class RandomTextTyper : MonoBehaviour {
        [SerializeField] private float _timePeriodSec = 5;
        [SerializeField] private float _typerSpeedMultiplier = 1;
        [SerializeField] private string[] _possibleTexts;

        private TextTyper _typer;

        private void Awake() {
            _typer = GetComponent<TextTyper>();
        }

        private void Start() {
            // Interval first fires after one full period, not at start, and the subscription ends
            // with the GameObject.
            Observable.Interval(TimeSpan.FromSeconds(_timePeriodSec))
                .Subscribe(_ => TypeRandomText())
                .AddTo(gameObject);
        }

        private void TypeRandomText() {
            var text = _possibleTexts.PickOneRandomElement();
            _typer.Type(text, false, false, _typerSpeedMultiplier, 0f);
        }
    }
}
