/*
 * Swaps this image's material to mark the skin element item that matches the skin of the currently
 * selected row. Every other item keeps its original material. The comparison runs only while the
 * component is enabled.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinSelectionElementSelectedView : BasicImage
    {
        [SerializeField] 
        private Material _selectedMaterial;
        
        private Material _defaultMaterial;
        private SkinElementDataContainer _skinElementData;
        private SkinSelectionDataContainer _selectionData;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            // The material held before any swap is stored, so unselected items return to it.
            _defaultMaterial = GetMaterial();
            _skinElementData = GetComponentInParent<SkinElementDataContainer>();
            _selectionData = GetComponentInParent<SkinSelectionDataContainer>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // CurrentSkin builds a fresh property for the row selected when this runs. Reassigning
            // the serial holder disposes the prior subscription.
            _disposable.Disposable = _selectionData.CurrentSkin.CombineLatest(_skinElementData.Property, 
                (selected, current) => (selected, current)).Subscribe(t => { RefreshView(t.selected, t.current); });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView(SkinElementData selectedElement, SkinElementData element)
        {
            // The elements are compared by reference, so only the item holding the exact selected
            // element is highlighted.
            SetMaterial(selectedElement == element ? _selectedMaterial : _defaultMaterial);
        }
    }
}
