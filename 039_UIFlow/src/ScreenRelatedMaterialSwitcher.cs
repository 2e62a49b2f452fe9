/*
 * Shows this Graphic with a chosen material while the screen is visible, and with its original
 * material otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace UIFlow
{
    [RequireComponent(typeof(Graphic))]
    public class ScreenRelatedMaterialSwitcher : MonoBehaviour
    {
        #pragma warning disable 0649
        [SerializeField]
        private UIScreen _screen;
        [SerializeField]
        private Material _visibleMaterial;
        #pragma warning restore

        private Material _defaultMaterial;
        private Graphic _graphic;

        private void Awake()
        {
            _graphic = GetComponent<Graphic>();
            // Captured before any swap so it can be restored when the screen hides.
            _defaultMaterial = _graphic.material;
        }

        private void Start()
        {
            // The subscription fires at once with the current visibility and ends when the game
            // object is destroyed.
            _screen.IsVisible.Subscribe((isVisible) =>
                            {
                                _graphic.material = isVisible ? _visibleMaterial : _defaultMaterial;
                            })
                            .AddTo(gameObject);
        }
    }
}
