/*
 * While enabled, repeatedly takes an object from the attached pool, places it at a random local
 * offset and returns it to the pool after a fixed lifetime. OnEnable schedules the first spawn
 * after _firstDelaySec and then one every _apparitionRate seconds. OnDisable cancels the schedule
 * and releases every active element. Subclasses adjust each spawned object through
 * OnPrefabInstantiated.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class PrefabVanishingInstantier : MonoBehaviour
    {
        [SerializeField]
        private float _apparitionRate = 5f;
        [SerializeField]
        private float _apparitionDuration = 10f;

        [SerializeField]
        private float _randomXPositionDelta = 1.5f;
        [SerializeField]
        private float _randomYPositionDelta = 1.5f;

        [SerializeField]
        private float _firstDelaySec;
        
        private PrefabBasedPoolHandler _pool;

        protected virtual void Awake()
        {
            _pool = GetComponent<PrefabBasedPoolHandler>();
        }
        
        private void OnEnable()
        {
            // Clearing first drops leftover elements and pending invokes, so re-enabling does not
            // stack a second repeating spawn.
            Reset();
            InvokeRepeating(nameof(SpawnOneRandomKanji), _firstDelaySec, _apparitionRate);
        }
        
        private void OnDisable()
        {
            Reset();
        }
        
        private void Reset()
        {
            _pool.ReleaseActiveElements();
            CancelInvoke();
        }

        private void SpawnOneRandomKanji()
        {
            var instance = _pool.Get();
            var xPos = UnityEngine.Random.Range(-_randomXPositionDelta, _randomXPositionDelta);
            var yPos = UnityEngine.Random.Range(-_randomYPositionDelta, _randomYPositionDelta);
            // The instance must have a RectTransform. Offsets are uniform within ±delta on each
            // axis, ±1.5 by default.
            instance.GetComponent<RectTransform>().localPosition = new Vector3(xPos, yPos, 0);
            OnPrefabInstantiated(instance);
            
            // The release timer is bound to this GameObject, so destroying it disposes any pending
            // releases.
            Observable.Timer(TimeSpan.FromSeconds(_apparitionDuration)).Take(1)
                .Subscribe(_ =>
                {
                    _pool.Release(instance);
                }).AddTo(gameObject);
        }

        protected virtual void OnPrefabInstantiated(GameObject obj)
        {
        }
    }
}
