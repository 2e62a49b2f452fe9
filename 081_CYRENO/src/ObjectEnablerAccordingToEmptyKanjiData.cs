/*
 * Shows the content only while the parent container holds a kanji that is not yet unlocked; no
 * kanji hides it.
 */
using UITools;
using UniRx;
using UnityEngine;

public class ObjectEnablerAccordingToEmptyKanjiData : WidgetWithContent
{
    void Awake()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(k => Show(k != null && !k.IsUnlocked))
            .AddTo(gameObject);
    }
}
