/*
 * Plays the pronunciation of each successfully typed kana: Awake subscribes to the success event
 * and hands the tuple's second item, the romanji, to the shared audio helper with this object's
 * AudioSource.
 */
using System;
using UnityEngine;
using UniRx;
using Japanese;

namespace NinjaKana {
	public class NinjaKanaPronunciationSoundHandler : MonoBehaviour {
		private AudioSource _source;

		private void Awake() {
			// No RequireComponent is declared, so an AudioSource must already be on this object.
			_source = GetComponent<AudioSource>();
			NinjaKanaEvents.Instance.InputSuccededObservable
				.Subscribe(t => {
					PlayRomanjiSound(t.Item2);
				}).AddTo(gameObject);
		}

		private void PlayRomanjiSound(string romanji) {
			KanaAudioUtils.PlayRomanjiSound(romanji, _source);
		}

		private void OnDestroy() {
			KanaAudioUtils.ClearCache();
		}
	}
}
