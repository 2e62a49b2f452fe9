/*
 * Plays a sound when the character held by the nearest JapaneseCharacterDataContainer on this
 * object or its parents changes. Awake caches the AudioSource and the container, and Start
 * subscribes after that. Kana are passed to KanaAudioUtils with this object's source.
 */
using UnityEngine;
using UniRx;

namespace Japanese
{
    [RequireComponent(typeof(AudioSource))]
    public class JapaneseCharacterAudioPlayer : MonoBehaviour
    {
        private AudioSource _source;
        private JapaneseCharacterDataContainer _data;
        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _data = GetComponentInParent<JapaneseCharacterDataContainer>();
        }
        
        private void Start()
        {
            // Null values are skipped, and ThrottleFrame(1) lets only the last change in a burst
            // through. AddTo ends the subscription when this GameObject is destroyed.
            _data.Property.Where(c => c != null)
                .ThrottleFrame(1).Subscribe(OnJapaneseCharacterChanged).AddTo(gameObject);
        }

        private void OnJapaneseCharacterChanged(JapaneseCharacter character)
        {
            if (character is Kana kana)
            {
                PlayKanaSound(kana);
            }
            else if(character is Kanji kanji)
            {
                PlayKanjiSound(kanji);
            }
        }

        private void PlayKanaSound(Kana kana)
        {
            KanaAudioUtils.PlayKanaSound(kana, _source);
        }

        private void PlayKanjiSound(Kanji kanji)
        {
            
        }

        private void OnDestroy()
        {
            KanaAudioUtils.ClearCache();
        }
    }
}
