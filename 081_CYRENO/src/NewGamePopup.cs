/*
 * Builds two popups from a given blueprint. One is a confirmation that starts a new game through
 * the save manager when confirmed; the other tells the player the save slot limit has been
 * reached. Both return the popup object that Show gives back.
 */
using Localization;
using Popups;
using Tools;
using UnityEngine;

public static class NewGamePopup
{
    public static GameObject Show(PopupBlueprint blueprint)
    {
        var text = new LocalizedString("Popup/NewGameConfirmation");
        var yesText = new LocalizedString("Basic/Yes");
        var noText = new LocalizedString("Basic/Cancel");
        return MonoSingleton<PopupManager>.Instance.Create(blueprint)
            .SetDescription(text)
            .SetConfirmationButtonText(yesText)
            .SetCancelButtonText(noText)
            .SetConfirmAction(() => {
                 Singleton<SaveSystem.SaveManager>.Instance.StartNewGame();
            }).Show();
    }

    public static GameObject ShowLimitSaveSlotReachedPopup(PopupBlueprint blueprint, int limit, Sprite warning)
    {
        // #VALUE in the localised warning is replaced with the limit, so a limit of 3 puts 3 into
        // the text.
        var text = new LocalizedString("OptionMenu/ReachedMaxSaveSlotsWarning")
            .Replace("#VALUE", limit.ToString());
        // The limit popup has no confirm button; its only button is the cancel button, labelled
        // with the Ok text.
        var noText = new LocalizedString("Basic/Ok");
        return MonoSingleton<PopupManager>.Instance
            .Create(blueprint)
            .SetDescription(text)
            .SetHasConfirmButton(false)
            .SetImage(warning)
            .SetCancelButtonText(noText)
            .Show();
    }
}
