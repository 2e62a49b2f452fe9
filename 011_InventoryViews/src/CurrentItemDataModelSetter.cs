/*
 * Mirrors the selected ItemData into the sibling ModelContainer as an ItemDataViewModel,
 * deactivating this object whenever the selection is null.
 */
using Inventory.ViewModels;
using Tools;
using UniRx;
using UnityEngine;

namespace Inventory.Views
{
    [RequireComponent(typeof(ModelContainer))]
    internal sealed class CurrentItemDataModelSetter : MonoBehaviour
    {
        [SerializeField] ItemDataReactiveVariable _selectedItem = default;
        
        ModelContainer _modelContainer;
        
        void Awake() => _modelContainer = GetComponent<ModelContainer>();
        
        void Start() => _selectedItem.Property.Subscribe(OnSelectedObjectChanged).AddTo(gameObject);

        void OnSelectedObjectChanged(ItemData item)
        {
            bool hasValue = item != null;
            gameObject.SetActive(hasValue);
            // Returning early leaves the container holding the previous view model, which is only
            // hidden.
            if (!hasValue) return;
            _modelContainer.SetValue(ItemDataViewModel.From(item));
        }
    }
}
