/*
 * Text formatter that swaps a placeholder in a string for the quantity of one item given to one
 * NPC, read from the gift save data.
 */
using Inventory;
using Tools;
using Tools2D.NPC;
using UnityEngine;

namespace NPCGift
{
    [CreateAssetMenu(menuName = "Scriptables/NPCGift/NPCGiftItemCountTextFormatter")]
    public class NPCGiftItemCountTextFormatter : TextFormatter
    {
        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;
        [SerializeField] private NPCGiftSaveData _savedData;

        [SerializeField] private string _parameterToReplace = "#VALUE";


        public override string ProcessString(string originalString)
        {
            // Zero when this NPC and item pair has never been given.
            var count = _savedData.GetItemCountGivenToNPC(_item, _npc);
            var result = count.ToCultureString();

            return originalString.Replace(_parameterToReplace, result);
        }
    }
}
