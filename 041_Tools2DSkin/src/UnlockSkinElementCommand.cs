/*
 * Developer console command that unlocks skin elements from the unlockable collection, either by
 * exact key or all at once with "all", and lists every key with "-list". It returns console error
 * codes and routes unlocks through the unlocked-skins save data.
 */
using System;
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Unlock skin")]
    internal sealed class UnlockSkinElementCommand : ConsoleCommand
    {
        private const string ListArg = "-list";
        private const string All = "all";

        [SerializeField]
        private SkinCollectionDataHolder _unlockableSkins = default;
        [SerializeField]
        private SkinsUnlockedSavedDataHolder _unlockedSkins = default;

        private SkinElementData[] AllSkins => _unlockableSkins.Value;

        public override string Help => new StringBuilder()
                    .AppendLine("Unlock a given skin element.")
                    .AppendLine($"Ex: {CommandWord} key.")
                    .AppendLine($"Using {CommandWord} all unlock all the skins of the game.")
                    .AppendLine($"To check the list of skins do: {CommandWord} {ListArg}")
                    .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            // Only the first argument is read; further arguments are ignored.
            var key = args[0];
            // The list and all words are checked before key lookup, so they win over any skin key
            // equal to them.
            if(args[0] == ListArg)
            {
                Log(GetList());
                return ErrorCodes.OK;
            }

            if(key == All)
            {
                // Each call uses the default save flag, so the data is saved after every newly
                // unlocked skin; already unlocked ones return early.
                foreach (var skin in AllSkins)
                {
                    _unlockedSkins.UnlockSkinElement(skin);
                }
                return ErrorCodes.OK;
            }

            // Matching is exact and case-sensitive, and an already unlocked key still returns OK
            // because the unlock call simply returns.
            var data = Array.Find(AllSkins, (s) => s.Key == key);
            if (data != null)
            {
                _unlockedSkins.UnlockSkinElement(data);
                return ErrorCodes.OK;
            }
            return ErrorCodes.WrongArgument;
        }

        private string GetList()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("List of skins:");
            stringBuilder.AppendLine("------------------------");
            foreach (var skin in AllSkins)
            {
                stringBuilder.AppendLine($@"	- {skin.Key}");
            }
            return stringBuilder.ToString();
        }
    }
}
