/*
 * Shows a details view model of the selected inventory item through the sibling ModelContainer,
 * and hides this object while the selection is null.
 */
using Inventory.ViewModels;
using Tools;
using UniRx;
using UnityEngine;

namespace Inventory.Views
{
    [RequireComponent(typeof(ModelContainer))]
    internal sealed class CurrentInventoryItemModelSetter : MonoBehaviour
    {
        [SerializeField] InventoryItemReactiveVariable _selectedItem = default;
        
        ModelContainer _modelContainer;
        
        void Awake() => _modelContainer = GetComponent<ModelContainer>();
        
        /// <summary>
        /// The subscription is tied to destruction, not disabling, so a later selection can
        /// reactivate the object that a null one hid.
        /// </summary>
        void Start() => _selectedItem.Property.Subscribe(OnSelectedObjectChanged).AddTo(gameObject);

        void OnSelectedObjectChanged(InventoryItem item)
        {
            bool hasValue = item != null;
            gameObject.SetActive(hasValue);
            if (!hasValue) return;
            _modelContainer.SetValue(InventoryItemDetailsViewModel.From(item));
        }
    }
}
