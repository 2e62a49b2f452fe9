/*
 * Redraws the stroke images whenever the parent container's Japanese character changes, ignoring
 * null values. A kanji is drawn into the first image only, and the second slot is hidden. A kana
 * draws its first character into the first image; if there is a second character, the second slot
 * is shown and drawn too. Each path resets the shared drawer before drawing and calls Animate
 * afterwards when _animateByDefault is set.
 */
using System;
using System.Linq;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace JapaneseCalligraphy.View
{
    public class CharacterStrokeImageView : MonoBehaviour
    {
        /// <summary>
        /// Serializable so that each slot's images and content root can be assigned in the
        /// inspector.
        /// </summary>
        [Serializable]
        private class Character
        {
            public RawImage CharacterImage;
            public RawImage BackgroundImage;
            public GameObject Content;

            public void Show(bool show)
            {
                Content.SetActive(show);
            }
        }

        [SerializeField] private Character _firstCharacter;
        [SerializeField] private Character _secondCharacter;
        [SerializeField] private bool _animateByDefault = true;

        private void Start()
        {
            GetComponentInParent<Japanese.JapaneseCharacterDataContainer>().Property.Where(c => c != null).Subscribe(character =>
            {
                // Values that are neither Kana nor Kanji are ignored.
                if (character is Kana kana)
                {
                    OnKanaChanged(kana);
                }
                else if (character is Kanji kanji)
                {
                    OnKanjiChanged(kanji);
                }
            }).AddTo(gameObject);
        }
        
        private void OnKanjiChanged(Kanji kanji)
        {
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Reset();
            // The string cast relies on a conversion defined on Kanji.
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.DrawKanji((string)kanji, _firstCharacter.CharacterImage.texture, false);

            if (_animateByDefault)
            {
                SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Animate();
            }

            _secondCharacter.Show(false);
        }

        private void OnKanaChanged(Kana kana)
        {
            // Indexed per character: length 1 hides the second slot, length 2 shows it, and an
            // empty value would throw at strokes[0].
            var strokes = kana.Value;

            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Reset();
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.DrawKana(strokes[0].ToString(), _firstCharacter.CharacterImage.texture, false);
            var hasSecondCharacter = strokes.Length > 1;
            _secondCharacter.Show(hasSecondCharacter);
            if (hasSecondCharacter)
            {
                SingletonFromAsset<JapaneseCharacterDrawer>.Instance.DrawKana(strokes[1].ToString(), _secondCharacter.CharacterImage.texture);
            }

            if (_animateByDefault)
            {
                SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Animate();
            }
        }
    }
}
