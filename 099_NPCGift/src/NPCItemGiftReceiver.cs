/*
 * Scene trigger tied to one NPC and one item; it registers with the gift save data while enabled
 * and fires when a matching gift is handed to it.
 */
using Inventory;
using Tools;
using Tools2D.NPC;
using UnityEngine;

namespace NPCGift
{
    /// <summary>
    /// Represents a NPC that can receive gift
    /// </summary>
    public class NPCItemGiftReceiver : BaseTrigger
    {
        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;
        
        [SerializeField] private NPCGiftSaveData _saveData;

        public NPCData NPC => _npc;

        private void OnEnable()
        {
            _saveData.Register(this);
        }

        private void OnDisable()
        {
            _saveData.Unregister(this);
        }

        /// <summary>
        /// Checks if the gift is sended NPC GameObject
        /// </summary>
        public bool CanReceiveGift(NPCItemGift gift)
        {
            if (gift == null) return false;

            // A registered but inactive object refuses, which lets GiveGift move on to the next
            // receiver.
            if (!gameObject.activeInHierarchy) return false;

            return _npc == gift.NPC &&
                   _item == gift.Item;
        }

        public void OnItemReceived(NPCItemGift gift)
        {
            // The gift argument is not used; the trigger fires with no source.
            Trigger(null);
        }
    }
}
