/*
 * Fires its trigger once several NPC and item minimums are all met, checking saved counts in Start
 * and again after every gift event.
 */
using System.Linq;
using Inventory;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace NPCGift
{
    internal sealed class TriggerOnNPCItemGiftsSuccess : BaseTrigger
    {
        [SerializeField] private NPCGiftTriggerData[] _gifts;

        [SerializeField] private NPCGiftSaveData _saveData;

        [SerializeField] private bool _triggerOnStartIfGiven;

        private void Start()
        {
            if (_triggerOnStartIfGiven && AllGiftsAreGiven())
            {
                Trigger(null);
            }
            else
            {
                _saveData.OnGiftDone
                    .Subscribe(_ =>
                    {
                        // Runs on every event, accepted or not, with no limit, so once all
                        // minimums are met, each later gift attempt fires again.
                        if (AllGiftsAreGiven()) Trigger(null);
                    })
                    .AddTo(gameObject);
            }
        }

        private bool AllGiftsAreGiven()
        {
            // An empty array makes All return true, so it counts as fully given.
            return _gifts.All(g => GiftGiven(g));
        }

        private bool GiftGiven(NPCGiftTriggerData gift)
        {
            return _saveData.GetNumberOfTimeGiven(gift.Npc, gift.Item) >= gift.MinCount;
        }

        [System.Serializable]
        private class NPCGiftTriggerData
        {
            public NPCData Npc;
            public ItemData Item;
            public int MinCount = 1;
        }
    }
}
