/*
 * Clicking plays the sound of the kana written in the sibling TMP_Text. BBCode markup is stripped
 * from the text first, and the sound goes through the AudioSource found on this object or a
 * parent.
 */
using Tools;
using TMPro;
using UITools;
using UnityEngine;

namespace Japanese
{
    [RequireComponent(typeof(TMP_Text))]
    public class KanaSoundFromTextButton : BasicButton
    {
        private TMP_Text _text;
        private AudioSource _source;

        private void Awake()
        {
            _text = GetComponent<TMP_Text>();
            _source = GetComponentInParent<AudioSource>();
        }

        protected override void ClickAction() => PlayKanaSound();

        private void PlayKanaSound() => KanaAudioUtils.PlayKanaSound(Kana.FromString(_text.text.WithoutBBCode()), _source);
    }
}
