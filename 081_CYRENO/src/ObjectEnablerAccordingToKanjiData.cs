/*
 * Shows the content while the parent container holds a kanji; with _hideNotUnlocked set, the kanji
 * must also be unlocked, otherwise the content is hidden.
 */
using UITools;
using UniRx;
using UnityEngine;

public class ObjectEnablerAccordingToKanjiData : WidgetWithContent
{
    [SerializeField]
    bool _hideNotUnlocked;

    void Awake()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel kanjiModel)
    {
        Show(kanjiModel != null && (!_hideNotUnlocked || kanjiModel.IsUnlocked));
    }
}
