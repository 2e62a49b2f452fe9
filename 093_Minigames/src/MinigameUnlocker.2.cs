/*
 * Unlocks one minigame in saved data when triggered. Trigger and Unlock both do this, and they do
 * nothing once the game is already unlocked.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    public class MinigameUnlocker : MonoBehaviour, ITriggerable
    {
        [SerializeField] private MinigameData _minigame;
        [SerializeField] private MinigameSavedDataHolder _minigameSavedData;
        
        public bool HasNoEffect()
        {
            return _minigameSavedData.IsGameUnlocked(_minigame.Key);
        }

        public void Trigger(GameObject source = null)
        {
            if (HasNoEffect()) return;
            _minigameSavedData.UnlockGame(_minigame, true);
        }

        public void Unlock()
        {
            Trigger();
        }
    }
}
