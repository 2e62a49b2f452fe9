/*
 * Spawns a pooled particle object beside each kunai removed from the shared kunai collection.
 * Awake subscribes to removals, and each removal takes one object from the required pool and
 * places it.
 */
using UnityEngine;
using UniRx;
using Tools;

namespace NinjaKana {
	[RequireComponent(typeof(PrefabBasedPoolHandler))]
	public class KunaiDestroyedParticleHandler : MonoBehaviour  {
		private const float DeltaX = 0.5f;

		[SerializeField]
		private KunaiCollectionReactiveDataHolder _kunai = null;

		private PrefabBasedPoolHandler _poolHandler;

		private void Awake() {
			_poolHandler = GetComponent<PrefabBasedPoolHandler>();
			_kunai.Value.ObserveRemove()
				.Subscribe(element => {
					OnKunaiDestroyed(element.Value);
				}).AddTo(gameObject);
		}

		private void OnKunaiDestroyed(KunaiHandler kunaiHandler) {
			// Uses the kunai's position at removal; a kunai at (2, 3, 0) gives a particle at (2.5,
			// 3, 0).
			_poolHandler.Get().transform.position = kunaiHandler.transform.position + Vector3.right * DeltaX;
		}
	} 
}
