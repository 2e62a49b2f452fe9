/*
 * Filled through From as a snapshot: a later count change needs a new model.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Inventory.ViewModels
{
    /// <summary>
    /// The selected inventory item: its name, sprite and count.
    /// </summary>
    public class InventoryItemDetailsViewModel : IName, IImage, IText
    {
        public string Name { get; private set; }
        public Sprite Image { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// The count is stored as its text, so a count of 3 reads "3".
        /// </summary>
        public static InventoryItemDetailsViewModel From(InventoryItem item) => new InventoryItemDetailsViewModel
        {
            Name = item.ItemData.Name,
            Image = item.ItemData.Sprite,
            Text = item.Count.ToString()
        };
    }
}
