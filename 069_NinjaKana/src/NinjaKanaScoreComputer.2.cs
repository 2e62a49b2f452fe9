/*
 * Adds points to the shared score on each minigame success. The increment starts from the config's
 * base kana score and is scaled by a multiplier that depends on pool length, maximum kana and
 * whether the custom kana option is selected. It is then raised to the minimum per-kana score,
 * multiplied by the combo and truncated to an int; zen mode awards nothing.
 */
using System;
using UnityEngine;
using UniRx;
using Tools;
using Minigames;

namespace NinjaKana {
	public class NinjaKanaScoreComputer : MonoBehaviour {
		[SerializeField]
		private GameScoreVariable _score = null;

		[SerializeField]
		private NinjaKanaConfig _config = null;

		[SerializeField]
		private NinjaKanaPool _kanaPool = null;

		[SerializeField]
		private MinigameEvents _events = null;

		[SerializeField]
		private GameComboVariable _combo = null;

		[SerializeField]
		private ZenModeReactiveVariable _zenMode = null;

		private void Start() {
			_events.OnSuccess
				.Subscribe(_ => {
					OnSuccess();
				}).AddTo(gameObject);
		}

		private void OnSuccess() {
			_score.Increment(GetScoreIncrement());
		}

		private int GetScoreIncrement() {
			if (_zenMode.Value) {
				return 0;
			}

			float result = _config.BaseKanaScore;
			result *= _config.GetScoreMultiplier(
				_kanaPool.Length, 
				_kanaPool.MaxKana, 
				NinjaKanaOptions.Instance.KanaTypeOption.Value == "custom");
			result = Mathf.Max(result, _config.MinScorePerKana);

			// Combos below 1 leave the value unscaled; base 10 with multiplier 1.5 gives 15, and
			// combo 3 makes it 45.
			if (_combo.Value >= 1) {
				result *= _combo.Value;
			}

			return (int) result;
		}
	}
}
