/*
 * Swaps the sibling Image's material by the state of the nearest Toggle on this object or its
 * parents. It follows toggle changes, and it also applies the current isOn at Start and on every
 * enable.
 */
namespace UITools
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    
    [RequireComponent(typeof(Image))]
    public class ToggleMaterialSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Material _enableMaterial;

        [SerializeField]
        private Material _disableMaterial;

        private Image _image;
        private Toggle _toggle;
        
        private void Awake()
        {
            _image = GetComponent<Image>();
            _toggle = GetComponentInParent<Toggle>();
            // The subscription gets no initial value, so it only reacts to changes; Start and
            // OnEnable apply the current state.
            _toggle.onValueChanged.AsObservable().ToReactiveProperty().Subscribe(RefreshView).AddTo(gameObject);
        }

        private void Start()
        {
            RefreshView(_toggle.isOn);
        }

        private void OnEnable()
        {
            // Catches up on any isOn change that happened while the object was inactive.
            RefreshView(_toggle.isOn);
        }

        private void RefreshView(bool enabled)
        {
            _image.material = enabled ? _enableMaterial : _disableMaterial;
        }
    }
}
