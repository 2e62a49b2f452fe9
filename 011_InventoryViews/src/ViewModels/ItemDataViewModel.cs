using Tools.Interfaces;
using UnityEngine;

namespace Inventory.ViewModels
{
    /// <summary>
    /// An item looked at, held or not: its name and sprite.
    /// </summary>
    public class ItemDataViewModel : IName, IImage
    {
        public string Name { get; private set; }
        public Sprite Image { get; private set; }

        public static ItemDataViewModel From(ItemData item) => new ItemDataViewModel
        {
            Name = item.Name,
            Image = item.Sprite
        };
    }
}
