/*
 * Console command that hands an item from the configured catalog to an NPC through the shared gift
 * save data, or prints the keys of every NPC or item. Process reads the raw argument array,
 * resolves both keys against the configured lists, then calls GiveGift, which decides whether a
 * registered receiver accepts.
 */
using System.Linq;
using System.Text;
using DevConsole;
using Inventory;
using Tools;
using Tools2D.NPC;
using UnityEngine;

namespace NPCGift
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/NPC Gift")]
    internal sealed class NPCGiftCommand : ConsoleCommand
    {
        private const string ListArg = "-list";
        private const string NPCArg = "npc";
        private const string ItemsArg = "items";

        [SerializeField] private ItemCatalog _gameItems;
        [SerializeField] private NPCDataList _npcs;
        [SerializeField] private NPCGiftSaveData _saveData;

        public override string Help
            => new StringBuilder()
               .AppendLine("Give an item (x 1) to a NPC.")
               .AppendLine("Ex: " + CommandWord + " npcKey itemKey.")
               .AppendLine("Give an item (x n) to a NPC.")
               .AppendLine("Ex: " + CommandWord + " npcKey itemKey n.")
               .AppendLine("To check the list of npcs do: " + CommandWord + " -list npc")
               .AppendLine("To check the list of items do: " + CommandWord + " -list items")
               .ToString();

        public override int Process(string[] args)
        {
            // Every form needs at least two arguments: "-list <what>" or "<npcKey> <itemKey>",
            // with an optional third.
            if (args.IsNullOrEmpty() || args.Length <= 1) return ErrorCodes.MissingArgument;

            if (args[0] == ListArg)
            {
                if (args[1] == ItemsArg) Log(GetItemsList());
                else if (args[1] == NPCArg) Log(GetNPCList());
                else return ErrorCodes.WrongArgument;

                return ErrorCodes.OK;
            }

            // The optional third argument is the quantity, e.g. "npcKey itemKey 3" gives 3;
            // without it the count is 1.
            var count = args.Length >= 3 ? int.Parse(args[2]) : 1;
            var npcKey = args[0];
            var itemKey = args[1];

            // Keys are matched exactly, and the first entry with a matching Key is used.
            var npc = _npcs.Value.FirstOrDefault(n => n.Key == npcKey);
            var item = _gameItems.Value.FirstOrDefault(i => i.Key == itemKey);

            if (npc != null && item != null)
            {
                // OK here only means both keys resolved; GiveGift may still find no receiver that
                // accepts, and it reports that through its event rather than a return value.
                var gift = new NPCItemGift(npc, item);
                _saveData.GiveGift(gift, count);
                return ErrorCodes.OK;
            }

            return ErrorCodes.WrongArgument;
        }

        private string GetNPCList()
        {
            var sb = new StringBuilder();
            sb.AppendLine("List of npcs:");
            sb.AppendLine("------------------------");
            foreach (var npc in _npcs.Value)
            {
                sb.AppendLine("\t- " + npc.Key);
            }

            return sb.ToString();
        }

        private string GetItemsList()
        {
            var sb = new StringBuilder();
            sb.AppendLine("List of items:");
            sb.AppendLine("------------------------");
            foreach (var item in _gameItems.Value)
            {
                sb.AppendLine("\t- " + item.Key);
            }

            return sb.ToString();
        }
    }
}
