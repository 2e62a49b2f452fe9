/*
 * Redraws the kanji into the child RawImage's texture whenever the parent string container
 * receives a non-null value. It resets the shared drawer first and passes _animateByDefault as the
 * draw call's last argument.
 */
using System;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace JapaneseCalligraphy.View
{
    public class KanjiStrokeImageView : MonoBehaviour
    {
        [SerializeField] private bool _animateByDefault = true;
        
        private RawImage _rawImage;

        private void Awake()
        {
            // Takes the first RawImage found on this object or its children.
            _rawImage = GetComponentInChildren<RawImage>();
            GetComponentInParent<ReactiveStringDataContainer>().Property.Where(c => c != null).Subscribe(OnKanjiChanged).AddTo(gameObject);
        }

        private void OnKanjiChanged(string kanji)
        {
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Reset();
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.DrawKanji(kanji, _rawImage.texture, _animateByDefault);
        }
    }
}
