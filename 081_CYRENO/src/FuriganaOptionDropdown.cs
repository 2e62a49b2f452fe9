/*
 * Binds a dropdown to the saved furigana display option; a selection goes through ChangeOption,
 * which notifies and saves.
 */
using TextTools;
using Tools;
using UnityEngine;

public class FuriganaOptionDropdown : ReactiveTMPDropdown
{
    [SerializeField]
    private FuriganaSaveDataHolder _saveData;
    
    protected override UniRx.IReadOnlyReactiveProperty<int> ReactiveProperty => _saveData.OptionProperty;

    protected override string[] GetOptions() => null;

    protected override void SetValue(int value)
    {
        _saveData.ChangeOption(value);
    }
}
