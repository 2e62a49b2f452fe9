/*
 * Triggerable that plays a particle system, either the one set in the optional field or, when that
 * field is not enabled, the one on this GameObject.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    public class ParticleSystemStarter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private Optional<ParticleSystem> _particleSystem;

        [SerializeField]
        private float _delaySec;

        /// <summary>
        /// Resolved on every access, so the GetComponent fallback is looked up again on each play.
        /// </summary>
        private ParticleSystem ParticleSystem => _particleSystem.Enabled ? _particleSystem.Value : GetComponent<ParticleSystem>();

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            if(_delaySec == 0)
            {
                Play();
            }
            else
            {
                // Any non-zero delay, including a negative one, goes through a timer bound to this
                // GameObject's lifetime.
                Observable.Timer(TimeSpan.FromSeconds(_delaySec)).Subscribe(_ => Play()).AddTo(gameObject);
            }
        }

        void Play()
        {
            ParticleSystem?.Play();
        }
    }
}
