/*
 * Fires this trigger when a given minigame is discovered, or at once on Start when so configured
 * and the game is already unlocked.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class TriggerAfterMinigameDiscovered : BaseTrigger
    {
        [SerializeField] MinigameSavedDataHolder _minigameSavedData;
        [SerializeField] MinigameData _minigame;
        [SerializeField] bool _triggerOnStartIfUnlocked;

        void Start()
        {
            if (HasNoEffect()) return;
            if (_triggerOnStartIfUnlocked && _minigameSavedData.IsGameUnlocked(_minigame.Key))
            {
                Trigger();return;
            }
            // Only discoveries after Start are caught. The early return above skips this
            // subscription, so the trigger cannot fire twice.
            _minigameSavedData.OnMinigameDiscovered.Where(minigame => minigame == _minigame).Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
