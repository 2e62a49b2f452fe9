/*
 * Spawns a pooled particle next to each kunai removed from the shared kunai collection. Awake
 * caches the pool and subscribes to removals, and each removal takes one particle from the pool
 * and places it half a unit to the right of the removed kunai.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class KunaiDestroyedParticleHandler : MonoBehaviour
    {
        [SerializeField]
        private KunaiCollectionReactiveDataHolder _kunai;

        private PrefabBasedPoolHandler _poolHandler;

        private const float DeltaX = 0.5f;

        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
            // AddTo ties the subscription to this GameObject, so it ends when the object is
            // destroyed.
            _kunai.Value.ObserveRemove()
                .Subscribe(element => OnKunaiDestroyed(element.Value))
                .AddTo(gameObject);
        }

        /// <summary>
        /// Launch particle effect for the destruction of a kunai
        /// </summary>
        private void OnKunaiDestroyed(KunaiHandler kunaiHandler)
        {
            var posOffset = Vector3.right * DeltaX;
            var particle = _poolHandler.Get();
            particle.transform.position = kunaiHandler.transform.position + posOffset;
        }
    }
}
