/*
 * Shows its content only while the enclosing word holds more than one character.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public class WordCalligraphyNavigationDisplayer : WidgetWithContent
    {
        private void Awake()
        {
            // Throttling to end of frame coalesces count changes within a frame into one update.
            GetComponentInParent<WordCalligraphyDataContainer>().JapaneseCharacters.ObserveCountChanged().ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(count => Show(count > 1))
                .AddTo(gameObject);
        }
    }
}
