/*
 * Binds a dropdown to the saved furigana option: the holder's option property drives the
 * selection, and choices go through ChangeOption. Option labels come from the prefab.
 */
using TextTools;
using UniRx;
using UnityEngine;

public class FuriganaOptionDropdown : ReactiveTMPDropdown
{
    [SerializeField]
    private FuriganaSaveDataHolder _saveData = null;

    protected override IReadOnlyReactiveProperty<int> ReactiveProperty => _saveData.OptionProperty;
    protected override string[] GetOptions()
    {
        return null; // setted in prefab to have translation
    }

    protected override void SetValue(int value)
    {
        _saveData.ChangeOption(value);
    }
}
