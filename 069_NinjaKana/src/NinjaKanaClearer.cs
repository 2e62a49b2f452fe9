/*
 * Trigger effect that clears the board by reporting each untargeted kunai as a successful input
 * with its own romaji, then resets the virtual keyboard input.
 */
using InputSystemTools.VirtualKeyboards;
using Minigames;
using Tools;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaClearer : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private KunaiCollectionReactiveDataHolder _currentKunai;

        [SerializeField]
        private VirtualKeyboardInputData _inputData; 

        public bool HasNoEffect()
        {
            // Always reports an effect, so this trigger is never skipped as a no-op.
            return false;
        }

        public void Trigger(GameObject source)
        {
            foreach(var kunai in _currentKunai.Value)
            {
                // Targeted kunai are skipped so they raise no extra success event.
                if(kunai.IsTargeted)
                {
                    continue;
                }
                NinjaKanaEvents.Instance.InputSucceded(kunai.Romanji, kunai.Romanji); //We don't care about the input here
            }
            _inputData.Reset();
        }
    }
}
