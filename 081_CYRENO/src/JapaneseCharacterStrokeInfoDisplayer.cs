/*
 * Shows the stroke info widget only while the parent container's Japanese character is non-null
 * and not empty, re-evaluated on every value change.
 */
using System;
using Japanese;
using UITools;
using UniRx;
using UnityEngine;

public class JapaneseCharacterStrokeInfoDisplayer : WidgetWithContent
{
    private void Awake()
    {
        GetComponentInParent<JapaneseCharacterDataContainer>()
                .Property.Subscribe(DisplayIfNeeded).AddTo(gameObject);
    }

    private void DisplayIfNeeded(JapaneseCharacter character)
    {
        Show(character != null && !character.IsEmpty());
    }
}
