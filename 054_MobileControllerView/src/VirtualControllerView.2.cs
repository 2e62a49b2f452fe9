/*
 * Dims or undims this UI by following the IsActive stream of an IVirtualController on this object
 * or a parent; Awake caches the CanvasGroup before Start subscribes, and the subscription ends
 * when the GameObject is destroyed.
 */
using MobileController.Runtime;
using UniRx;
using UnityEngine;

namespace MobileController.View
{
    /// <summary>
    /// ビュー
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class VirtualControllerView : MonoBehaviour
    {
        /// <summary>
        /// Alpha while inactive; active uses 1.
        /// </summary>
        [SerializeField] private float _defaultAlpha = 0.5f;
        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            // Needs an IVirtualController on this object or above.
            var debugModel = GetComponentInParent<IVirtualController>();

            debugModel.IsActive
                .Subscribe(OnInteractionStatusChanged)
                .AddTo(gameObject);
        }

        /// <summary>
        /// ステータス変更
        /// </summary>
        private void OnInteractionStatusChanged(bool active)
        {
            // 透明度変更
            _canvasGroup.alpha = active ? 1 : _defaultAlpha;
        }
    }
}
