/*
 * Shows a tutorial panel whenever the tutorial manager reports a non-null current tutorial, and
 * plays the serialized animators forward each time. When a tutorial finishes, it plays them in
 * reverse and calls Show(false) once the longest reverse duration has passed. One pending close
 * timer lives in a SerialDisposable, so reopening or disabling the panel cancels a close that is
 * still waiting.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Tools;
using UITools;
using UITools.Animation;

namespace Tutorial.Views
{
    public class TutorialPanelView : WidgetWithContent
    {
        /// <summary>
        /// Assigning a new timer disposes the previous one, so at most one delayed close is ever
        /// pending.
        /// </summary>
        private readonly SerialDisposable _closeDisposable = new SerialDisposable();
        
        [SerializeField] private BasicReversedAnimator[] _closeAnimators;

        private void Awake()
        {
            // Binds the SerialDisposable to the GameObject's lifetime, so a pending timer is
            // disposed when the object is destroyed.
            _closeDisposable.AddTo(gameObject);
        }

        private void Start()
        {
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorial
               .Where(t => t != null)
               .Subscribe( _ =>
                {
                    Show();
                })
               .AddTo(gameObject);

            SingletonFromAsset<TutorialManager>.Instance.OnTutorialFinished
               .Subscribe( _ =>
                {
                    HideAfterTutorialFinished();
                })
               .AddTo(gameObject);
            // The panel starts hidden until the first non-null tutorial arrives.
            Show(false);
        }

        private void Show()
        {
            // Cancels any pending close so its timer cannot call Show(false) right after the panel
            // reopens.
            _closeDisposable.Disposable?.Dispose();

            _closeAnimators.ForEach( a =>
            {
                a.Animate();
            });
            
            Show(true);
        }

        private void OnDisable()
        {
            _closeDisposable.Disposable?.Dispose();
        }

        private void HideAfterTutorialFinished()
        {
            _closeAnimators.ForEach( a =>
            {
                a.ReverseAnimate();
            });

            // With reverse durations of 0.3 and 0.5 seconds, the timer fires after 0.5 seconds. An
            // empty animator array makes Max throw.
            _closeDisposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(_closeAnimators.Max(a => a.ReverseDuration))).Subscribe(_ =>
            {
                Show(false);
            });
        }
    }
}
