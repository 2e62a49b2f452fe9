/*
 * Swaps the sibling Image's material between two assets according to the bool held by the nearest
 * parent ReactiveBoolDataContainer. It subscribes once in Awake, for the object's lifetime.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Image))]
    public class MaterialSwitcherAccordingToBoolData : MonoBehaviour
    {
        [SerializeField] private bool _enableAtTrue;
        [SerializeField] private Material _enableMaterial;
        [SerializeField] private Material _disableMaterial;

        private Image _image;

        void Awake()
        {
            _image = GetComponent<Image>();
            GetComponentInParent<ReactiveBoolDataContainer>()
                .Property.Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(bool enabled)
        {
            // _enableAtTrue decides which bool picks _enableMaterial: when it is false, a false
            // value selects _enableMaterial and a true value selects _disableMaterial.
            _image.material = enabled == _enableAtTrue ? _enableMaterial : _disableMaterial;
        }
    }
}
