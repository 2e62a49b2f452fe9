/*
 * Labels a navigation control with the neighbouring character, next or previous by a serialized
 * flag, and blanks it when the word has one character or none.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public class WordCalligraphyNavigationText : BasicText
    {
        [SerializeField] private bool _isNext;
        private WordCalligraphyDataContainer _data;

        protected override void Awake()
        {
            base.Awake();

            _data = GetComponentInParent<WordCalligraphyDataContainer>();
        }

        private void Start()
        {
            // Count and index changes are combined and throttled to end of frame; the explicit
            // call below sets the text before any emission.
            _data.JapaneseCharacters.ObserveCountChanged(true).CombineLatest(_data.Index, (c, i) => (c, i)).ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ => OnCharacterChanged())
                .AddTo(gameObject);

            OnCharacterChanged();
        }

        private void OnCharacterChanged()
        {
            SetText(GetText());
        }

        private string GetText()
        {
            if (_data.JapaneseCharacters.Count <= 1)
                return "";
            return _data.GetCharacter(_isNext ? 1 : -1).Value;
        }
    }
}
