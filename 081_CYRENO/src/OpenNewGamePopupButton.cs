/*
 * On click, asks to start a new game, or shows the slot limit notice instead once the save slots
 * reach the configured maximum.
 */
using Popups;
using SaveSystem;
using Tools;
using UITools;
using UnityEngine;

public class OpenNewGamePopupButton : BasicButton
{
    [SerializeField]
    private PopupBlueprint _blueprint;
    [SerializeField]
    private IntDataHolder _maxSaveSlots;
    [SerializeField]
    private Sprite _warningImage;

    protected override void ClickAction()
    {
        // The check uses >=, so with a maximum of 5 the notice appears as soon as 5 slots exist.
        if (Singleton<SaveManager>.Instance.GetSaveSlotNumber() >= _maxSaveSlots.Value)
        {
            NewGamePopup.ShowLimitSaveSlotReachedPopup(_blueprint, _maxSaveSlots.Value, _warningImage);
        }
        else
        {
            NewGamePopup.Show(_blueprint);
        }
    }
}
