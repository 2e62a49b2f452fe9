/*
 * Fires this trigger when the configured minigame is discovered, or at Start if it is already
 * unlocked and _triggerOnStartIfUnlocked is set. In that case no discovery subscription is made.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class TriggerAfterMinigameDiscovered : BaseTrigger
    {
        [SerializeField] private MinigameSavedDataHolder _minigameSavedData;
        [SerializeField] private MinigameData _minigame;
        [SerializeField] private bool _triggerOnStartIfUnlocked;

        private void Start()
        {
            // Nothing is set up when the base trigger reports no effect.
            if (HasNoEffect()) return;
            if (_triggerOnStartIfUnlocked && _minigameSavedData.IsGameUnlocked(_minigame.Key))
            {
                Trigger();
                return;
            }
            _minigameSavedData.OnMinigameDiscovered
                .Where(minigame => minigame == _minigame)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
