/*
 * Displays the neighbouring character's value, the next or previous one chosen by _isNext, or an
 * empty string when the word has at most one character. It refreshes once in Start and again
 * whenever the count or index changes, batched to the end of the frame.
 */
using Japanese;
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
            // Passing true makes the count emit its current value at once, so CombineLatest can
            // fire without waiting for a change.
            _data.JapaneseCharacters.ObserveCountChanged(true).CombineLatest(_data.Index,
                    (c, i) => (count: c, index: i))
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ =>
                {
                    OnCharacterChanged();
                }).AddTo(gameObject);
            
            OnCharacterChanged();
        }

        private void OnCharacterChanged()
        {
            SetText(GetText());
        }

        private string GetText()
        {
            if (_data.JapaneseCharacters.Count <= 1)
            {
                return "";
            }

            // The offset 1 or −1 is relative to the container's current character.
            return _data.GetCharacter(_isNext ? 1 : -1).Value;
        }
    }
}
