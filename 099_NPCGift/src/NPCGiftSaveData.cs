/*
 * Persistent record of how many of each item each NPC has received, saved as JSON through the base
 * save class. Receivers register themselves, and GiveGift offers a gift to them in registration
 * order. The first receiver that accepts gets the gift; the count is updated, OnGiftDone is
 * published and a save follows. Readers query counts by NPC and item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory;
using SaveSystem;
using Tools;
using Tools2D.NPC;
using UnityEngine;
using UniRx;

namespace NPCGift
{
    [CreateAssetMenu(menuName = "Scriptables/Save/NPC Gift")]
    public class NPCGiftSaveData : JsonBasedSaveData<SerializableNPCGiftsData>
    {
        /// <summary>
        /// Keyed by (NPC key, item key); the value is the total quantity given, not the number of
        /// calls.
        /// </summary>
        private readonly Dictionary<(string, string), int> _gifts = new();
        
        private readonly Subject<NPCGiftDoneEventData> _onGiftDone = new Subject<NPCGiftDoneEventData>();
        public IObservable<NPCGiftDoneEventData> OnGiftDone => _onGiftDone;

        private readonly List<NPCItemGiftReceiver> _receivers = new List<NPCItemGiftReceiver>();

        [SerializeField] private InventorySaveDataHolder _giverInventory;

        public int GetItemCountGivenToNPC(ItemData item, NPCData npc)
        {
            if (_gifts.TryGetValue((npc.Key, item.Key), out var count)) return count;

            return 0;
        }

        /// <summary>
        /// Only the first accepting receiver is served. Giving n=2 twice to the same pair leaves a
        /// count of 4. The giver inventory loses n items unless the item is flagged to stay.
        /// </summary>
        public void GiveGift(NPCItemGift gift, int n = 1)
        {
            foreach (var receiver in _receivers)
            {
                if (receiver.CanReceiveGift(gift))
                {
                    receiver.OnItemReceived(gift);

                    if (!gift.Item.KeepInInventoryAfterGiving) _giverInventory.RemoveItem(gift.Item, n);

                    var giftIdentifier = (receiver.NPC.Key, gift.Item.Key);
                    if (_gifts.ContainsKey(giftIdentifier)) _gifts[giftIdentifier] += n;
                    else _gifts[giftIdentifier] = n;

                    _onGiftDone.OnNext(new NPCGiftDoneEventData(gift,
                        receiver, true, _gifts[giftIdentifier]));

                    Save();
                    return;
                }
            }

            // Reached when no registered receiver accepts: the event carries a null receiver,
            // Accepted false and a total of 0, and nothing is saved.
            _onGiftDone.OnNext(new NPCGiftDoneEventData(gift, null, false, 0));
        }

        public bool IsGiftGivenTo(NPCData npc, ItemData item)
        {
            return _gifts.ContainsKey((npc.Key, item.Key));
        }

        public int GetNumberOfTimeGiven(NPCData npc, ItemData item)
        {
            if (_gifts.TryGetValue((npc.Key, item.Key), out var count)) return count;
            return 0;
        }

        /// <summary>
        /// Entries are written over existing keys without clearing first; if a key repeats in the
        /// data, the last one wins.
        /// </summary>
        public override void Load(SerializableNPCGiftsData data)
        {
            if (data == null || data.G.IsNullOrEmpty()) return;

            foreach (var gift in data.G)
            {
                _gifts[(gift.N, gift.I)] = gift.C;
            }
        }
        
        public void Register(NPCItemGiftReceiver receiver)
        {
            // Duplicates are ignored, so each receiver is offered a gift only once per GiveGift.
            if (!_receivers.Contains(receiver)) _receivers.Add(receiver);
        }

        public void Unregister(NPCItemGiftReceiver receiver)
        {
            _receivers.Remove(receiver);
        }

        protected override SerializableNPCGiftsData ToSerializableData()
        {
            var giftList = new List<SerializableNPCGiftData>();

            foreach (var gift in _gifts)
            {
                giftList.Add(new SerializableNPCGiftData()
                {
                    N = gift.Key.Item1,
                    I = gift.Key.Item2,
                    C = gift.Value
                });
            }

            var data = new SerializableNPCGiftsData()
            {
                G = giftList.ToArray()
            };

            return data;
        }

        protected override void ClearContent()
        {
            _gifts.Clear();
        }
    }
    
    [Serializable]
    public class SerializableNPCGiftsData
    {
        public SerializableNPCGiftData[] G;
    }

    [Serializable]
    public class SerializableNPCGiftData
    {
        public string N, I;
        public int C;
    }
}
