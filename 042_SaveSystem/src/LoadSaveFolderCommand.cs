/*
 * Dev console command that loads a save slot of the current user, chosen either by name or by its
 * position in the sorted slot list, through the SaveManager singleton. With -list it logs each
 * slot with its index, followed by what each preview holder reads from that slot. The printed
 * indices therefore match the ones the index form accepts.
 */
using System.Linq;
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Load Save Folder")]
    public class LoadSaveFolderCommand : ConsoleCommand
    {
        /// <summary>
        /// Save data assets whose file content -list prints for each slot.
        /// </summary>
        [SerializeField] private BasicSaveData[] _previewSaveElements;

        private const string ListArgument = "-list";

        public override string Help =>
            new StringBuilder()
                .AppendLine("Load a specific save slot of the current user.")
                .AppendLine($"Ex: {CommandWord} saveSlotId")
                .AppendLine($"Ex: {CommandWord} saveSlotIndex")
                .AppendLine($"To check the list of the save slots of the current user: {CommandWord} {ListArgument}")
                .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            // -list is tested before any parsing, so it is never taken as a slot name.
            if (args[0] == ListArgument)
            {
                ShowSaveSlotList();
                return ErrorCodes.OK;
            }

            string saveSlotOrIndex = args[0];
            // Any argument that parses as an int is treated as an index. A slot whose name is all
            // digits can therefore only be reached by its position.
            var isNumber = int.TryParse(saveSlotOrIndex, out int saveSlotIndex);
            if (isNumber)
            {
                LoadSaveSlotFromIndex(saveSlotIndex);
            }
            else
            {
                var saveSlot = saveSlotOrIndex;
                // Names are checked against SaveStorage.Current before loading, and a missing name
                // returns WrongArgument.
                var exists = SaveStorage.Current.SaveSlotExists(saveSlot);
                if (!exists)
                {
                    return ErrorCodes.WrongArgument;
                }

                LoadSaveSlot(saveSlot);
            }

            return ErrorCodes.OK;
        }

        private void LoadSaveSlotFromIndex(int index)
        {
            // Sorts the same way as ShowSaveSlotList, so an index printed by -list selects the
            // same slot.
            var saveSlots = Singleton<SaveManager>.Instance.GetSaveSlots().OrderBy(s => s).ToArray();
            // An index outside 0 to count minus 1 makes this array access throw
            // IndexOutOfRangeException.
            var saveSlot = saveSlots[index];
            LoadSaveSlot(saveSlot);
        }

        private void LoadSaveSlot(string saveSlot)
        {
            Singleton<SaveManager>.Instance.LoadSaveSlot(saveSlot);
        }

        private void ShowSaveSlotList()
        {
            Debug.Log("Save slots of the current user");
            var index = 0;
            var saveSlots = Singleton<SaveManager>.Instance.GetSaveSlots().OrderBy(s => s);
            foreach (var saveSlot in saveSlots)
            {
                Debug.Log($"{index}: {saveSlot}");
                foreach (var preview in _previewSaveElements)
                {
                    Debug.Log(preview.ReadSaveFileContent(saveSlot));
                }

                // An empty line separates the entries of one slot from the next.
                Debug.Log("");
                index++;
            }
        }
    }
}
