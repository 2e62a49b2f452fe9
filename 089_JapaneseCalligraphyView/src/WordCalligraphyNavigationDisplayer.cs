/*
 * Shows its content only while the parent word container holds more than one character. It
 * rechecks when the count changes, throttled to the end of the frame.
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
            GetComponentInParent<WordCalligraphyDataContainer>().JapaneseCharacters.ObserveCountChanged().ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(count =>
                {
                    Show(count > 1);
                }).AddTo(gameObject);
        }
    }
}
