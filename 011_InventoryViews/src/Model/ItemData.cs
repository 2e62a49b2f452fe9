using Tools;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// An item that can be in the inventory; the save keeps it by its key.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Inventory/Item")]
    public class ItemData : ScriptableObject
    {
        [SerializeField] string _key = default;
        [SerializeField] GameText _name = default;
        [SerializeField] Sprite _sprite = default;
        [SerializeField] bool _stackable = default;
        [SerializeField] bool _keepInInventoryAfterGiving = default;

        public string Key => _key;
        public GameText Name => _name;
        public Sprite Sprite => _sprite;
        /// <summary>
        /// A stackable item shows how many are held.
        /// </summary>
        public bool Stackable => _stackable;
        public bool KeepInInventoryAfterGiving => _keepInInventoryAfterGiving;
    }
}
