/*
 * Builds the two popups used before starting a new game. One is a yes/cancel confirmation whose
 * confirm starts a new game through the save manager. The other is an information-only popup with
 * no confirm button that reports the save-slot limit. Both return the shown popup's GameObject.
 */
using Localization;
using Popups;
using Tools;
using UnityEngine;

public static class NewGamePopup
{
    public static GameObject Show(PopupBlueprint blueprint) =>
        MonoSingleton<PopupManager>.Instance.Create(blueprint)
            .SetDescription(new LocalizedString("Popup/NewGameConfirmation"))
            .SetConfirmationButtonText(new LocalizedString("Basic/Yes"))
            .SetCancelButtonText(new LocalizedString("Basic/Cancel"))
            .SetConfirmAction(() => Singleton<SaveSystem.SaveManager>.Instance.StartNewGame())
            .Show();

    public static GameObject ShowLimitSaveSlotReachedPopup(PopupBlueprint blueprint, int limit, Sprite warning) =>
        MonoSingleton<PopupManager>.Instance.Create(blueprint)
            .SetDescription(new LocalizedString("OptionMenu/ReachedMaxSaveSlotsWarning")
                    .Replace("#VALUE", limit.ToString()))
            .SetHasConfirmButton(false)
            .SetImage(warning)
            .SetCancelButtonText(new LocalizedString("Basic/Ok"))
            .Show();
}
