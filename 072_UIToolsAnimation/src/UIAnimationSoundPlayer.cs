/*
 * Plays UI animation sounds through the AudioSource on the same object, as the singleton the
 * animators call. The AudioSource is fetched only when the base singleton Awake returns true.
 */
using Tools;
using UnityEngine;

namespace UITools.Animation
{
    [RequireComponent(typeof(AudioSource))]
    public class UIAnimationSoundPlayer : Singleton<UIAnimationSoundPlayer>
    {
        AudioSource _audioSource;

        protected override bool Awake()
        {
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
