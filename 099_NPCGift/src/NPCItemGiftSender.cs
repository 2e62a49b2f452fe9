using Inventory;
using Tools;
using Tools2D.NPC;
using UnityEngine;

namespace NPCGift
{
    /// <summary>
    /// Represents a definition to ask a NPC to give an item
    /// </summary>
    internal sealed class NPCItemGiftSender : MonoBehaviour, ITriggerable
    {
        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;

        [SerializeField] private int _count = 1;
        [SerializeField] private NPCGiftSaveData _savedData;

        /// <summary>
        /// Always reports an effect, so triggering it always runs GiveGift.
        /// </summary>
        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            var result = new NPCItemGift(_npc, _item);
            // Each trigger gives _count items. A receiver is still needed for the gift to be
            // accepted.
            _savedData.GiveGift(result, _count);
        }
    }
}
