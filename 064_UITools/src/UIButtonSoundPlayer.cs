/*
 * Singleton that plays UI button sounds through its sibling AudioSource; PlaySound passes the
 * GameSound and true to PlayGameSound.
 */
namespace UITools
{
    using Tools;
    using UnityEngine;

    [RequireComponent(typeof(AudioSource))]
    public class UIButtonSoundPlayer : Singleton<UIButtonSoundPlayer>
    {
        private AudioSource _audioSource;

        protected override bool Awake()
        {
            // When the base Awake reports false, the AudioSource is never cached and false is
            // passed on.
            if (!base.Awake())
            {
                return false;
            }

            _audioSource = GetComponent<AudioSource>();
            return true;
        }

        public void PlaySound(GameSound sound)
        {
            _audioSource.PlayGameSound(sound, true);
        }
    }
}
