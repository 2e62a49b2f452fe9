/*
 * Throws shurikens in response to kana input events. On success it aims at the nearest untargeted
 * kunai whose primary or secondary romanji matches the typed romanji. On failure it aims at a
 * random object from the configured list. Shurikens come from a generator found on this object or
 * a parent and start at this object's position.
 */
using System;
using System.Linq;
using UniRx;
using Tools;
using Minigames;
using UnityEngine;

namespace NinjaKana {
	public class NinjaShurikenThrower : MonoBehaviour {
		[SerializeField]
		private KunaiCollectionReactiveDataHolder _currentKana = null;

		[Tooltip("Random targets where the shuriken will be thrown in case of failure")]
		[SerializeField]
		private GameObject[] _randomTargets = null;

		private NinjaShurikenGenerator _shurikenGenerator = null;

		private void Awake() {
			_shurikenGenerator = GetComponentInParent<NinjaShurikenGenerator>();
		}

		private void Start() {
			// Subscribing in Start means Awake has already found the generator.
			NinjaKanaEvents.Instance.InputSuccededObservable
				.Subscribe(t => {
					ThrowShurikensToTargets(t.Item2);
				}).AddTo(gameObject);

			NinjaKanaEvents.Instance.InputFailedObservable
				.Subscribe(_ => {
					OnInputFailed();
				}).AddTo(gameObject);
		}

		private void OnInputFailed() {
			ThrowShuriken(_randomTargets.PickOneRandomElement());
		}

		private void ThrowShurikensToTargets(string romanji) {
			// Only the first, closest match is used. Marking it targeted keeps later inputs and
			// the clearer from choosing it again. If nothing matches, nothing is thrown.
			foreach (var kunaiHanlder in _currentKana.Value.Where
				(t => t != null && !t.IsTargeted && (t.Romanji == romanji || t.SecondaryRomanji == romanji))
				.OrderBy(t => Vector2.Distance(t.transform.position, transform.position))) {
				kunaiHanlder.SetIsTargeted();
				ThrowShuriken(kunaiHanlder.gameObject);
				return;
			}
		}

		private void ThrowShuriken(GameObject target) {
			_shurikenGenerator.InstanciateSuriken(target, transform.position);
		}
	}
}
