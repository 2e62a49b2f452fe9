/*
 * Unlocks one minigame in the saved data when triggered, and does nothing once that game is
 * already unlocked.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    public class MinigameUnlocker : MonoBehaviour, ITriggerable
    {
        [SerializeField] MinigameData _minigame;
        [SerializeField] MinigameSavedDataHolder _minigameSavedData;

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
            // Lets code or UI events unlock the game without passing a source object.
            Trigger();
        }
    }
}
