/*
 * Plays the configured throw sound on both successful and failed input, the two cases in which a
 * shuriken is thrown. Awake caches the required AudioSource and subscribes to both events.
 */
using System;
using UnityEngine;
using UniRx;
using Tools;
using Minigames;

namespace NinjaKana {
	[RequireComponent(typeof(AudioSource))]
	public class ShurikenThrowingSoundHandler : MonoBehaviour {
		[SerializeField]
		private GameSound _shurikenThrowSound = null;

		private AudioSource _source = null;

		private void Awake() {
			_source = GetComponent<AudioSource>();

			NinjaKanaEvents.Instance.InputSuccededObservable
			.Subscribe(_ => {
				PlayThrowSound();
			}).AddTo(gameObject);

			NinjaKanaEvents.Instance.InputFailedObservable
				.Subscribe(_ => {
					PlayThrowSound();
				}).AddTo(gameObject);
		}

		private void PlayThrowSound() {
			_source.PlayGameSound(_shurikenThrowSound, true);
		}
	} 
}
