/*
 * Toggles between a not-owned object and an owned object depending on whether the item has been
 * given to the NPC. It reads the saved count in Awake and, if that is still zero, can switch once
 * on the first matching accepted gift.
 */
using Inventory;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace NPCGift
{
    /// <summary>
    /// Switch two objects on demand.
    /// </summary>
    internal sealed class ObjectSwitcherAccordingToItemOwnedByNPC : MonoBehaviour
    {
        [SerializeField] private GameObject _notOwnedObject;
        [SerializeField] private GameObject _ownedObject;
        [SerializeField] private bool _listenToItemGiven = true;
        
        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;
        [SerializeField] private NPCGiftSaveData _savedData;

        private void Awake()
        {
            if (IsOwned())
            {
                Switch(true);
            }
            else
            {
                if (_listenToItemGiven)
                {
                    _savedData.OnGiftDone
                        .Where(gift=> gift.Receiver?.NPC == _npc && gift.Gift?.Item == _item)
                        .Take(1)
                        .Subscribe(feature => { Switch(true); })
                        .AddTo(gameObject);
                }

                // The subscription above only fires later, so both objects start in the not-owned
                // state.
                Switch(false);
            }
        }

        private bool IsOwned()
        {
            return _savedData.GetItemCountGivenToNPC(_item, _npc) >= 1;
        }

        private void Switch(bool hasWon)
        {
            // The two objects are always set to opposite states.
            _ownedObject.SetActive(hasWon);
            _notOwnedObject.SetActive(!hasWon);
        }
    }
}
