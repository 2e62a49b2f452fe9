/*
 * On click, opens either the new-game confirmation popup or a warning that the save-slot limit has
 * been reached.
 */
using Popups;
using SaveSystem;
using Tools;
using UITools;
using UnityEngine;

public class OpenNewGamePopupButton : BasicButton
{
    [SerializeField]
    private PopupBlueprint _blueprint = null;

    [SerializeField]
    private IntDataHolder _maxSaveSlots = null;

    [SerializeField]
    private Sprite _warningImage = null;

    protected override void ClickAction()
    {
        // Limit save slots to make data loading/unloading faster.
        if(Tools.Singleton<SaveManager>.Instance.GetSaveSlotNumber() >= _maxSaveSlots.Value)
            NewGamePopup.ShowLimitSaveSlotReachedPopup(_blueprint, _maxSaveSlots.Value, _warningImage);
        else
            NewGamePopup.Show(_blueprint);
    }
}
