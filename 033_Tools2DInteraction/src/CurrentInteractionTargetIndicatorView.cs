/*
 * Shows a marker above the interactor's current target. Start merges the Interactor's target and
 * enabled flag into one stream: a null target or a disabled interactor hides the marker, and
 * anything else shows it. One marker instance is created lazily and reused. Each Show reparents it
 * under the new target, positions and tints it, and scales it up from zero, while Hide scales it
 * down and deactivates it when done. Interactable mirrors the target the marker currently shows,
 * and the touch handling reads it.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    [RequireComponent(typeof(Interactor))]
    public class CurrentInteractionTargetIndicatorView : MonoBehaviour
    {
        // Const
        private const float StandardDeltaY = 1.25f;

        // Inspector
        [SerializeField]
        private GameObject _indicatorPrefab;

        [SerializeField]
        private Vector3 _deltaPosition;

        [Header("Animation")]
        [SerializeField]
        private DG.Tweening.Ease _showAnimationEase = DG.Tweening.Ease.OutExpo;

        [SerializeField]
        private float _showAnimationDuration = 0.3f;

        [SerializeField]
        private DG.Tweening.Ease _hideAnimatonEase = DG.Tweening.Ease.OutExpo;

        [SerializeField]
        private float _hideAnimationDuration = 0.15f;

        // Properties
        public IInteractable Interactable { get; private set; }

        // Variables
        private GameObject _indicatorInstance;
        private SpriteRenderer _indicatorSpriteRenderer;

        // Unity Methods

        private void Start()
        {
            var interactor = GetComponent<Interactor>();
            // ThrottleFrame(1) waits for a frame with no new value, so a target change and an
            // enable change in the same frame produce one update with the latest pair.
            interactor
                .Target
                .CombineLatest(interactor.Enabled, (target, e) => (target, e))
                .ThrottleFrame(1)
                .Subscribe(t => OnCurrentTargetChanged(t.target, t.e))
                .AddTo(gameObject);
        }

        private void OnCurrentTargetChanged(IInteractable interactable, bool interactorEnabled)
        {
            if (interactable == null || !interactorEnabled)
            {
                Hide();
                return;
            }
            Show(interactable);
        }

        private Vector2 GetDeltaPosition(IInteractable interactable)
        {
            if (interactable.Image == null)
            {
                return new Vector2(0, StandardDeltaY);
            }
            Vector2 pivot = interactable.Image.pivot;
            float pixelsPerUnit = interactable.Image.pixelsPerUnit;
            float height = interactable.Image.rect.height;
            // Offsets from the pivot to the sprite's centre in world units, then adds
            // StandardDeltaY above it. Example: a 32×32 sprite with pivot (16, 0) at 16 pixels per
            // unit gives x = 0 and y = 1, so the result is (0, 2.25).
            float x = (interactable.Image.rect.width / 2 - pivot.x) / pixelsPerUnit;
            float y = (height / 2 - pivot.y) / pixelsPerUnit;
            return new Vector2(x, y + StandardDeltaY);
        }

        private void Show(IInteractable interactable)
        {
            Interactable = interactable;
            if (_indicatorInstance == null)
            {
                _indicatorInstance = Instantiate(_indicatorPrefab);
                _indicatorSpriteRenderer = _indicatorInstance.GetComponent<SpriteRenderer>();
            }
            // Parenting to the target makes the marker follow it, and rotation is reset to world
            // upright at the moment of showing.
            _indicatorInstance.transform.parent = interactable.Transform;
            _indicatorInstance.transform.localPosition = GetDeltaPosition(interactable);
            _indicatorInstance.transform.rotation = Quaternion.identity;
            _indicatorSpriteRenderer.color = interactable.Color;

            ShowIndicator();
        }

        private void ShowIndicator()
        {
            // Killing tweens on the transform stops a running hide, so its completion callback
            // cannot deactivate the marker after it has been shown again.
            _ = DOTween.Kill(_indicatorInstance.transform);
            _indicatorInstance.SetActive(true);
            _indicatorInstance.transform.localScale = Vector3.zero;
            _ = _indicatorInstance.transform
                .DOScale(1, _showAnimationDuration)
                .SetEase(_showAnimationEase);
        }

        private void Hide()
        {
            Interactable = null;
            if (_indicatorInstance == null)
            {
                return;
            }
            _ = _indicatorInstance.transform
                .DOScale(0, _hideAnimationDuration)
                .SetEase(_hideAnimatonEase)
                .OnComplete(new TweenCallback(() => _indicatorInstance.SetActive(false)));
        }

        // End of class
    }
}
