/*
 * Mirrors a UIScreen's stack state onto a content object. When the screen joins the stack, the
 * displayer plays the open animations and activates the content. When it leaves, the animations
 * play in reverse and the content is deactivated after their close delay. While the screen stays
 * stacked, visibility changes (throttled by a frame) show or hide the content. An open that
 * arrives during a pending close cancels the close and kills the animators. Destroying the
 * displayer closes its screen if it is still stacked.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UniRx;
using UITools.Animation;
using Tools;

namespace UIFlow
{
    public class UIScreenDisplayer : MonoBehaviour
    {
        #pragma warning disable 0649
        [SerializeField] private UIScreen _screen;
        [SerializeField] private GameObject _content;

        [Header("Animation")]
        [SerializeField] private BasicReversedAnimator[] _animators;
        #pragma warning restore 0649

        /// <summary>
        /// Holds the pending close timer so a reopen can cancel it.
        /// </summary>
        private readonly SerialDisposable _closeDisposable = new SerialDisposable();
        /// <summary>
        /// Both screen subscriptions, disposed together on destroy.
        /// </summary>
        private readonly CompositeDisposable _stackStatusDisposable = new CompositeDisposable();
        
        /// <summary>
        /// -1 means not yet computed; the getter below caches the animators' delay on first use.
        /// </summary>
        private float _closeAnimationDelay = -1;
        private bool _isClosing;
        private bool _isDestroying;

        private float CloseAnimationDelay 
        {
            get
            {
                if (_closeAnimationDelay < 0)
                {
                    _closeAnimationDelay = _animators.GetCloseDelay();
                }

                return _closeAnimationDelay;
            }
        }

        public UIScreen Screen => _screen;

        private void Awake()
        {
            // Deactivating first means the immediate false from the subscription below hits
            // CloseWithAnimation's early return, so no close animation plays at startup.
            if (!_screen.IsInStack.Value)
            {
                Show(false);
            }

            _screen.IsInStack.Subscribe(OnStackStatusChanged)
                    .AddTo(_stackStatusDisposable);
            // Throttling by a frame makes a hide and show in the same frame settle on the last
            // value.
            _screen.IsVisible.ThrottleFrame(1)
                             .Subscribe(OnVisibilityChanged)
                             .AddTo(_stackStatusDisposable);

        }

        private void OnDestroy()
        {
            // Set before closing so CloseWithAnimation returns early from here on.
            _isDestroying = true;

            _stackStatusDisposable?.Dispose();
            _closeDisposable.Disposable?.Dispose();

            // Closing the screen also closes every screen stacked above its last entry.
            if (_screen.IsInStack.Value)
            {
                _screen.Close();
            }
        }

        private void OnStackStatusChanged(bool isOpened)
        {
            if (isOpened)
            {
                OpenWithAnimation();
            }
            else
            {
                CloseWithAnimation();
            }
        }

        /// <summary>
        /// Hiding here only applies while the screen is still stacked; after it leaves the stack,
        /// the close path deactivates the content once the animation ends.
        /// </summary>
        private void OnVisibilityChanged(bool isVisible)
        {
            if (isVisible)
            {
                Show(true);
                return;
            }
            else if (_screen.IsInStack.Value)
            {
                Show(false);
                return;
            }
        }

        private void CloseWithAnimation()
        {
            // With content already inactive there is nothing to animate out.
            if (!_content.activeSelf || _isDestroying) return;

            _isClosing = true;
            _animators.ForEach(a => a.ReverseAnimate());

            // The content stays active until the close delay passes, so the reversed animations
            // remain visible.
            _closeDisposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(CloseAnimationDelay))
                                                    .Subscribe((_) => OnScreenClosed());
        }

        private void OnScreenClosed()
        {
            Show(false);
            _isClosing = false;
        }

        private void CancelClose()
        {
            _closeDisposable.Disposable?.Dispose();
            _animators.ForEach(a => a.Kill());

            _isClosing = false;
        }

        private void OpenWithAnimation()
        {
            // Already shown and not closing means nothing to do; a pending close is cancelled so
            // its timer cannot hide the reopened content.
            if (_content.activeSelf && !_isClosing) return;

            if (_isClosing)
            {
                CancelClose();
            }
            
            _animators.ForEach(a => a.Animate());

            Show(true);
        }

        /// <summary>
        /// Content may be unassigned; then nothing is toggled.
        /// </summary>
        private void Show(bool show)
        {
            if (_content != null)
            {
                _content.SetActive(show);
            }
        }
    }
}
