using MVVM.Interfaces;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Inventory.ViewModels
{
    /// <summary>
    /// One slot of the inventory grid: the item's sprite, its count text, the background and the
    /// click that selects it.
    /// </summary>
    public class InventoryItemSlotViewModel : IImage, IText, IBackgroundMaterial, IClickAction
    {
        public InventoryItemSlotViewModel(Sprite image, string countText, Material background, UnityAction onClick)
        {
            Image = image;
            Text = countText;
            BackgroundMaterial = background;
            ClickAction = onClick;
        }

        public Sprite Image { get; }
        public string Text { get; }
        public Material BackgroundMaterial { get; }
        public UnityAction ClickAction { get; }
    }
}
