/*
 * Runs the show, hold and hide cycle of a micro message widget whenever the parent container's
 * message changes. Awake caches the container and hides the widget. OnEnable subscribes and
 * OnDisable drops the subscription, so changes are followed only while the widget is enabled. Each
 * change cancels any running cycle, then either hides the widget at once for a null message or
 * starts a new cycle.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace MicroMessages.Views
{
    public class MicroMessageDisplayView : UITools.WidgetWithContent
    {
        [Header("Optionals")]
        [SerializeField] private BasicReversedAnimator[] _animators;
        
        /// <summary>
        /// Gives the longest forward animation among the optional animators, or 0 when none are
        /// assigned, so the timing still works without animators.
        /// </summary>
        private float ShowDuration
        {
            get
            {
                if (_animators.IsNullOrEmpty()) return 0.0f;
                return _animators.Max(a => a.DefaultDuration);
            }
        }
        private float HideDuration
        {
            get
            {
                if (_animators.IsNullOrEmpty()) return 0.0f;
                return _animators.Max(a => a.ReverseDuration);
            }
        }
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private MicroMessageModelDataContainer _data;
        

        private void Awake()
        {
            _disposable.AddTo(gameObject);
            _data = GetComponentInParent<MicroMessageModelDataContainer>();
            Show(false);
        }

        private void OnEnable()
        {
            // Throttling to one frame means several changes in the same frame yield only the last
            // one, delivered at the end of that frame.
            _disposable.Disposable = _data.Property
                .ThrottleFrame(1, FrameCountType.EndOfFrame)
                .Subscribe(OnDataChanged);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void OnDataChanged(MicroMessageModel microMessage)
        {
            StopAllCoroutines();
            if (microMessage == null)
            {
                Show(false);
                return;
            }
            StartCoroutine(DisplayRoutine(microMessage));
        }

        private IEnumerator DisplayRoutine(MicroMessageModel microMessage)
        {
            Show(true);
            _animators.ForEach(a => a.Animate());
            // The hold time covers the message time plus the forward animation. With DurationSec 2
            // and animators of 0.3 and 0.5 seconds, it waits 2.5 seconds before reversing.
            yield return new WaitForSeconds(microMessage.DurationSec + ShowDuration);
            _animators.ForEach(a => a.ReverseAnimate());
            yield return new WaitForSeconds(HideDuration);
            Show(false);
        }
    }
}
