/*
 * Fires this trigger once, the first time the score reaches the config's secret unlock threshold;
 * Take(1) then ends the subscription.
 */
using System;
using UnityEngine;
using UniRx;
using Tools;
using Minigames;

namespace NinjaKana {
	public class NinjaKanaSecretTrigger : BaseTrigger {
		[SerializeField]
		private NinjaKanaConfig _config = null;

		[SerializeField]
		private GameScoreVariable _score = null;

		private void Start() {
			// A trigger with no effect never subscribes.
			if (HasNoEffect()) {
				return;
			}

			_score.Score
				.Where(score => score >= _config.SecretUnlockThreshold)
				.Take(1)
				.Subscribe(_ => {
					Trigger(null);
				}).AddTo(gameObject);
		}
	} 
}
