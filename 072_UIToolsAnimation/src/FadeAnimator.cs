/*
 * Fades the object's CanvasGroup in and out with DOTween sequences, usable through the base
 * animator type. Animate fades alpha up to 1 and ReverseAnimate fades it down to 0. Each builds a
 * sequence of an optional delay, the fade, then an optional callback. With the start-on-enable
 * flag set, enabling the object plays the show fade and disabling it resets alpha to 0.
 */
using DG.Tweening;
using UnityEngine;

namespace UITools.Animation
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeAnimator : BasicReversedAnimator
    {
        // ************** INSPECTOR FIELDS **************
        [SerializeField] private float _showDuration = 0.3f;
        [SerializeField] private float _hideDuration = 0.2f;
        [SerializeField] private Ease _easeCurveShow = Ease.Linear;
        [SerializeField] private Ease _easeCurveHide = Ease.Linear;
        [SerializeField] private bool _startOnEnable = false;

        // *************** PROPERTIES ***************
        private CanvasGroup _canvasGroup;

        public float HideDuration => _hideDuration;
        public float ShowDuration => _showDuration;
        /// <summary>
        /// Base-class callers get the hide time as the reverse length and the show time as the
        /// default length.
        /// </summary>
        public override float ReverseDuration => _hideDuration;
        public override float DefaultDuration => _showDuration;

        // ***************** UNITY ******************
        private CanvasGroup GetLazyCanvasGroup()
        {
            // GetComponent runs only until a CanvasGroup is cached; RequireComponent makes Unity
            // add one to the object.
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }

            return _canvasGroup;
        }

        private void OnEnable()
        {
            if (_startOnEnable)
            {
                Animate();
            }
        }
        
        private void OnDisable()
        {
            if (_startOnEnable)
            {
                GetLazyCanvasGroup().alpha = 0;
            }
        }

        // ********************* API *********************
        public override Sequence ReverseAnimate(TweenCallback actionAfterAnimation = null, float delay = 0,
            float overrideDuration = -1)
        {
            // Targeting this component lets DOTween's target-based calls find or kill the
            // sequence.
            Sequence seq = DOTween.Sequence().SetTarget(this);
            var canvasGroup = GetLazyCanvasGroup();

            if (delay > 0)
            {
                seq.AppendInterval(delay);
            }
            
            // Fades from the current alpha, not from 1; an override of 0 makes it instant, while
            // the default -1 uses _hideDuration.
            seq.Append(canvasGroup.DOFade(0, overrideDuration >= 0 ? overrideDuration : _hideDuration)
                .SetEase(_easeCurveHide));

            if (actionAfterAnimation != null)
            {
                seq.AppendCallback(actionAfterAnimation);
            }

            return seq;
        }

        public override Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0,
            float overrideDuration = -1)
        {
            Sequence seq = DOTween.Sequence().SetTarget(this);
            var canvasGroup = GetLazyCanvasGroup();
            // Set before the delay, so the group stays invisible while waiting and always fades up
            // from 0.
            canvasGroup.alpha = 0;

            if (delay > 0)
            {
                seq.AppendInterval(delay);
            }

            seq.Append(canvasGroup.DOFade(1, overrideDuration >= 0 ? overrideDuration : _showDuration)
                .SetEase(_easeCurveShow));

            if (actionAfterAnimation != null)
            {
                seq.AppendCallback(actionAfterAnimation);
            }
            
            return seq;
        }
    }
}
