/*
 * Button that plays the sound of the kana held by the nearest parent KanaDataContainer, through a
 * parent AudioSource; both components are looked up on first use and cached.
 */
using UITools;
using UnityEngine;

namespace Japanese.View
{
    public class KanaAudioButton : BasicButton
    {
        KanaDataContainer _data;

        KanaDataContainer Data => _data ?? (_data = GetComponentInParent<KanaDataContainer>());

        AudioSource _audioSource;

        AudioSource AudioSource => _audioSource ?? (_audioSource = GetComponentInParent<AudioSource>());

        protected override void ClickAction()
        {
            KanaAudioUtils.PlayKanaSound(Data.Property.Value, AudioSource);
        }

        private void OnDestroy()
        {
            // Clears the static KanaAudioUtils cache when any button is destroyed.
            KanaAudioUtils.ClearCache();
        }
    }
}
