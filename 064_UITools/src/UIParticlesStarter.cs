/*
 * Plays a sibling UIParticle either on demand or on every enable when _autoStartOnEnable is set,
 * optionally after a delay in seconds.
 */
namespace UITools
{
    using System;
    using Coffee.UIExtensions;
    using UniRx;
    using UnityEngine;

    [RequireComponent(typeof(UIParticle))]
    public class UIParticlesStarter : MonoBehaviour
    {
        [SerializeField]
        private bool _autoStartOnEnable;

        [SerializeField]
        private float _autoStartDelay;
        
        private UIParticle _particle;

        private void Awake()
        {
            _particle = GetComponent<UIParticle>();
        }

        private void OnEnable()
        {
            if (_autoStartOnEnable)
            {
                // Runs on each enable, so re-enabling replays the effect.
                Play(_autoStartDelay);
            }
        }

        public void Play(float delay = 0f)
        {
            // A delay of zero or less plays at once; for example, 0.5 plays half a second later.
            if (delay > 0f)
            {
                // The timer is tied to the GameObject's lifetime, so disabling does not cancel a
                // pending play.
                Observable
                    .Timer(TimeSpan.FromSeconds(delay))
                    .Subscribe(_ =>
                    {
                        _particle.Play();
                    })
                    .AddTo(gameObject);
                return;
            }

            _particle.Play();
        }
    }
}
