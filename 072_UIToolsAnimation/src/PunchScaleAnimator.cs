using System;
using Tools;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace UITools.Animation
{
    internal sealed class PunchScaleAnimator : MonoBehaviour, ITriggerable
    {
        [SerializeField] float _delaySec = 2;
        [SerializeField] float _duration = 2;

        [SerializeField] int _vibrato = 10;
        [SerializeField] float _elasticity = 5f;

        [SerializeField] float _maxScale = 1.5f;

        RectTransform _rectTransform;
        Tween _punchTween;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// DOPunchScale adds the punch to the current scale, so a _maxScale of 1.5 makes a peak of
        /// 2.5 times a unit scale.
        /// </summary>
        void FeebackAnimation()
        {
            _punchTween?.Complete();
            _punchTween = _rectTransform.DOPunchScale(_maxScale * Vector3.one, _duration, _vibrato, _elasticity);
        }

        public void Trigger(GameObject source)
        {
            // Each Trigger call starts its own timer; a new punch first completes any running one,
            // so it starts from the rest scale. Destroying the object cancels any timers still waiting.
            Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                    .Subscribe(_ => FeebackAnimation())
                    .AddTo(gameObject);
        }

        /// <summary>
        /// Always reports an effect, so callers never skip this trigger.
        /// </summary>
        public bool HasNoEffect() => false;
    }
}
