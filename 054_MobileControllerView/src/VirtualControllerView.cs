/*
 * Dims the virtual controller while it is inactive and shows it fully opaque while it is in use,
 * driven by the active flag of the nearest IVirtualController on this object or a parent.
 */
using UnityEngine;

using UniRx;

namespace MobileController.View
{
    [RequireComponent(typeof(CanvasGroup))]
    public class VirtualControllerView : MonoBehaviour
    {
        [SerializeField]
        private float _defaultAlpha = 0.5f;

        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            // Awake runs before Start, so this cached group is set before any active-flag value
            // arrives.
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        void Start()
        {
            GetComponentInParent<IVirtualController>().IsActive.Subscribe(OnInteractionStatusChanged).AddTo(gameObject);
        }

        private void OnInteractionStatusChanged(bool active)
        {
            // Inactive uses the configured alpha, which is 0.5 unless changed.
            _canvasGroup.alpha = active ? 1 : _defaultAlpha;
        }
    }
}
