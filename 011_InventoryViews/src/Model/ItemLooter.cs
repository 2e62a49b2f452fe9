using UnityEngine;

namespace Inventory
{
	/// <summary>
	/// Puts its item into the inventory when looted.
	/// </summary>
	public sealed class ItemLooter : MonoBehaviour
	{
		[SerializeField] ItemData _item = default;
		[SerializeField] InventorySaveDataHolder _inventory = default;

		public ItemData Item => _item;

		public void Loot()
		{
			_inventory.AddItem(_item, 1, true);
		}
	}
}
