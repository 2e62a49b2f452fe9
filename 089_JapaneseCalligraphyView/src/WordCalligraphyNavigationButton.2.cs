/*
 * A button that steps the enclosing word's calligraphy to the next or previous character, chosen
 * by a serialized flag.
 */
using UITools;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public class WordCalligraphyNavigationButton : BasicButton
    {
        [SerializeField] private bool _isNext;
        private WordCalligraphyDataContainer _data;

        private void Awake()
        {
            // The container is looked up once on the parent chain.
            _data = GetComponentInParent<WordCalligraphyDataContainer>();
        }

        protected override void ClickAction()
        {
            if (_isNext)
                _data.GoToNextCharacter();
            else
                _data.GoToPreviousCharacter();
        }
    }
}
