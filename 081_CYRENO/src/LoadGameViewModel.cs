/*
 * Builds the display data for one save-slot row from several per-slot save readers. The current
 * save, or the only save, gets no background and no delete button, and it is not interactable
 * because IsInteractable follows DisplayBackground. Cloud link status and a partly hidden email
 * are read only when cloud saving is implemented; otherwise they are false and empty.
 */
using Localization;
using MVVM.Interfaces;
using PlayFabHelper;
using SaveSystem;
using TextTools;
using Tools;
using Tools.Interfaces;
using Tools2D.Skin;
using UnityEngine;
using IName = Tools.Interfaces.IName;
using SpriteUtils = TextTools.SpriteUtils;

public record LoadGameViewModel(
        string Name,
        string ScoreText,
        CharacterSkin Character2DSkin,
        string DurationText,
        string DateText,
        bool DisplayBackground,
        bool DisplayDeleteButton,
        bool DisplayCloudIndicator,
        string Email,
        string SaveDirectoryPath)
    : IName, IScoreText, ISaveDirectoryPath, ICharacter2DSkin, IEmail, IDurationText, IDateText, IDisplayBackground,
        IDisplayDeleteButton, IDisplayCloudIndicator, IIsInteractable
{
    /// <summary>
    /// Only saves other than the current one can be interacted with.
    /// </summary>
    public bool IsInteractable => DisplayBackground;

    public static LoadGameViewModel From(string saveDirectory, CharacterNameSavedDataHolder playerSavedData,
        BattleSavedDataHolder battleSavedData, GameDurationSavedDataHolder gameDurationSavedData,
        SkinSavedDataHolder skinSavedData,
        PlayFabCredentialSaveDataHolder credentialSavedData, int saveCount, Language language)
    {
        // With exactly one save, it counts as current even if the stored current directory
        // differs. For example, saveCount 1 gives DisplayBackground and DisplayDeleteButton both
        // false.
        bool isCurrentSave = playerSavedData.GetCurrentSaveDirectory() == saveDirectory || saveCount == 1;

        string name = playerSavedData.ReadName(saveDirectory, "??");

        CharacterSkin skin = skinSavedData.ReadSkin(saveDirectory);
        string durationString = gameDurationSavedData.ReadDuration(saveDirectory).ToLocalizedString(language);
        int score = battleSavedData.ReadTotalScore(saveDirectory);
        // The score is followed by the star sprite tag, so a score of 120 becomes "120 " plus that
        // tag.
        string scoreLabel = $"{score} {SpriteUtils.GetSprite("Star")}";
        var date = SaveStorage.Current.GetSaveSlotLastModified(saveDirectory);
        // The last-modified date is formatted with the "d" format for the chosen language.
        string dateString = date.ToLocalizedString(language, "d");
        bool isLinked = Utils.IsCloudSaveImplemented()
            ? credentialSavedData.ReadIsAccountLinked(saveDirectory)
            : false;

        string email = Utils.IsCloudSaveImplemented()
            ? Utils.PartiallyHideEmail(credentialSavedData.ReadEmail(saveDirectory))
            : "";

        return new LoadGameViewModel(name, scoreLabel, skin, durationString, dateString,
            !isCurrentSave,
            !isCurrentSave,
            isLinked, email, saveDirectory);
    }
}
