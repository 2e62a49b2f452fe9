/*
 * Trigger target that unlocks a configured set of skin elements in the unlocked-skins save data,
 * skipping the work when every one is already unlocked.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    public class SkinElementUnlocker : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private SkinElementData[] _skinElements = default;
        [SerializeField]
        private SkinsUnlockedSavedDataHolder _unlockedSkinSaveData = default;
        
        public bool HasNoEffect()
        {
            // Also true for an empty list, so an unconfigured unlocker does nothing.
            return _skinElements.All(s => _unlockedSkinSaveData.IsUnlocked(s));
        }

        public void Trigger(GameObject source)
        {
            if (HasNoEffect())
            {
                return;
            }
            Unlock();
        }

        public void Unlock()
        {
            foreach (var skinElement in _skinElements)
            {
                _unlockedSkinSaveData.UnlockSkinElement(skinElement);
            }
        }
    }
}
