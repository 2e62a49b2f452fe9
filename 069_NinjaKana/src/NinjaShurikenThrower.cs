/*
 * Throws shurikens from this object's position in response to typing results from the shared
 * events hub. A success sends one shuriken at the nearest untargeted kunai whose primary or
 * secondary romaji matches and marks it targeted, so later inputs pick another; a failure sends
 * one at a random miss target. Shurikens come from the generator found on this object or a parent
 * in Awake, before Start subscribes.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaShurikenThrower : MonoBehaviour
    {
        [SerializeField]
        private KunaiCollectionReactiveDataHolder _currentKana;

        /// <summary>
        /// Random targets where the shuriken will be thrown in case of failure
        /// </summary>
        [Tooltip("Random targets where the shuriken will be thrown in case of failure")]
        [SerializeField]
        private GameObject[] _randomTargets;

        private NinjaShurikenGenerator _shurikenGenerator;

        private void Awake()
        {
            _shurikenGenerator = GetComponentInParent<NinjaShurikenGenerator>();
        }

        private void Start()
        {
            NinjaKanaEvents.Instance.InputSuccededObservable
                .Subscribe(t => ThrowShurikensToTargets(t.romaji))
                .AddTo(gameObject);
            NinjaKanaEvents.Instance.InputFailedObservable
                .Subscribe(_ => OnInputFailed())
                .AddTo(gameObject);
        }

        private void OnInputFailed()
        {
            ThrowShuriken(_randomTargets.PickOneRandomElement());
        }

        private void ThrowShurikensToTargets(string romanji)
        {
            // Null entries and targeted kunai are skipped; with matching kunai at distances 2 and
            // 5 the one at 2 is chosen, and with no match nothing is thrown.
            var target = _currentKana.Value.Where(t => t != null && !t.IsTargeted && (t.Romanji == romanji || t.SecondaryRomanji == romanji)).OrderBy(t => Vector2.Distance(t.transform.position, transform.position)).FirstOrDefault();
            if (target != null)
            {
                // Marked before the throw so the next identical input does not pick the same kunai
                // again.
                target.SetIsTargeted();
                ThrowShuriken(target.gameObject);
            }
        }

        private void ThrowShuriken(GameObject target)
        {
            _shurikenGenerator.InstanciateSuriken(target, transform.position);
        }
    }
}
