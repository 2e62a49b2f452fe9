using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// An item of the game (asset), known by its key in saves and commands.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Inventory/Item")]
    public class ItemData : ScriptableObject, IKey
    {
        [SerializeField] private string _key;
        [SerializeField] private GameText _name;
        [SerializeField] private bool _keepInInventoryAfterGiving;

        public string Key => _key;
        public GameText Name => _name;
        public bool KeepInInventoryAfterGiving => _keepInInventoryAfterGiving;
    }
}
