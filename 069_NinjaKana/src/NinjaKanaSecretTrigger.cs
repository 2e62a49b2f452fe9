/*
 * Fires this trigger once, the first time the game score reaches the configured secret unlock
 * threshold; when the trigger has no effect, no subscription is made.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;
using Minigames;

namespace NinjaKana
{
    public class NinjaKanaSecretTrigger : BaseTrigger
    {
        [SerializeField]
        private NinjaKanaConfig _config;

        [SerializeField]
        private GameScoreVariable _score;

        private void Start()
        {
            if(HasNoEffect())
            {
                return;
            }

            // Trigger gets a null source since no object caused it.
            _score.Score
                .Where(score => score >= _config.SecretUnlockThreshold)
                .Take(1) //To avoid getting triggered endlessly
                .Subscribe(_ => Trigger(null))
                .AddTo(gameObject);
        }
    }
}
