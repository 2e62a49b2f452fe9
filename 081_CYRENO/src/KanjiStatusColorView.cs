/*
 * Tints the Graphic by the state of the parent container's kanji: the selected color when it is
 * the list's selected element, the Graphic's starting color when unlocked, and the not-unlocked
 * color otherwise. Selection and shown kanji are combined, so a change in either repaints.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Graphic))]
public class KanjiStatusColorView : MonoBehaviour
{
    /// <summary>
    /// 選択されている時の色
    /// </summary>
    [SerializeField]
    GameColor _selectedColor;

    /// <summary>
    /// 未開放
    /// </summary>
    [SerializeField]
    GameColor _notUnlockedColor;

    Graphic _graphic;

    Color _defaultColor;

    void Start()
    {
        var selectedElementProp = GetComponentInParent<IReactiveKanjiList>().SelectedElement;
        var kanjiDisplay = GetComponentInParent<KanjiModelReactiveDataContainer>();

        _graphic = GetComponent<Graphic>();
        // Captured before any recolor, so the color the Graphic starts with serves as the unlocked
        // color.
        _defaultColor = _graphic.color;

        selectedElementProp.CombineLatest(kanjiDisplay.Property, (selectedElement, kanji) => (IsSelected(selectedElement, kanji), kanji != null && kanji.IsUnlocked))
                           .Subscribe(t => RefreshView(t.Item1, t.Item2))
                           .AddTo(gameObject);
    }

    bool IsSelected(KanjiModel selectedElement, KanjiModel kanji)
    {
        // A null selection never counts, even when the shown kanji is null too.
        return selectedElement != null && selectedElement == kanji;
    }

    void RefreshView(bool isSelected, bool isUnlocked)
    {
        _graphic.color = GetColor(isSelected, isUnlocked);
    }

    Color GetColor(bool isSelected, bool isUnlocked)
    {
        // Selection is checked first, so a selected kanji that is still locked gets the selected
        // color.
        if (isSelected)
            return _selectedColor.Color;
        else if (isUnlocked)
            return _defaultColor;
        else
            return _notUnlockedColor.Color;
    }
}
