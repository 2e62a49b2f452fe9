/*
 * Plays the pronunciation of each successfully typed romaji on this object's AudioSource and
 * clears the shared kana audio cache when destroyed.
 */
using Japanese;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaPronunciationSoundHandler : MonoBehaviour
    {
        private AudioSource _source;

        private void Awake()
        {
            // There is no RequireComponent here, so the AudioSource must already be on this
            // object.
            _source = GetComponent<AudioSource>();
            NinjaKanaEvents.Instance.InputSuccededObservable
                .Subscribe(t => PlayRomanjiSound(t.romaji))
                .AddTo(gameObject);
        }

        private void PlayRomanjiSound(string romanji)
        {
            KanaAudioUtils.PlayRomanjiSound(romanji, _source);
        }

        private void OnDestroy()
        {
            KanaAudioUtils.ClearCache();
        }
    }
}
