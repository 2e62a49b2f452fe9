/*
 * Shows or hides one container depending on whether the configured item has ever been given to the
 * configured NPC. Saved counts are checked once in Awake; if the item is not yet given, it can
 * optionally wait for the first matching accepted gift.
 */
using Inventory;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace NPCGift
{
    /// <summary>
    /// Shows or hides an object according to an item given to a NPC.
    /// </summary>
    internal sealed class ObjectSpanwerAccordingToItemOwnedByNPC : MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        [SerializeField] private bool _showIfOwned;
        [SerializeField] private bool _listenToItemGiven = true;

        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;
        [SerializeField] private NPCGiftSaveData _savedData;

        private void Awake()
        {
            if (IsOwned())
            {
                RefreshView(true);
            }
            else
            {
                if (_listenToItemGiven)
                {
                    _savedData.OnGiftDone
                        .Where(gift => gift.Receiver?.NPC == _npc && gift.Gift?.Item == _item)
                        .Take(1)
                        .Subscribe(feature => { RefreshView(true); })
                        .AddTo(gameObject);
                }

                RefreshView(false);
            }
        }

        private bool IsOwned()
        {
            return _savedData.GetItemCountGivenToNPC(_item, _npc) >= 1;
        }

        private void RefreshView(bool isOwned)
        {
            // With _showIfOwned false the logic inverts: an owned item hides the container.
            if (_showIfOwned)
            {
                _container.SetActive(isOwned);
            }
            else
            {
                _container.SetActive(!isOwned);
            }
        }
    }
}
