/*
 * On click, moves the parent word container to its next or previous character, chosen by _isNext.
 * The container is looked up once in Awake.
 */
using Tools;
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
            _data = GetComponentInParent<WordCalligraphyDataContainer>();
        }
        
        protected override void ClickAction()
        {
            if (_isNext)
            {
                _data.GoToNextCharacter();
            }
            else
            {
                _data.GoToPreviousCharacter();
            }
        }
    }
}
