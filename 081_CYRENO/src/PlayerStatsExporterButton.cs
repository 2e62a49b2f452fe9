/*
 * On click, builds the word statistics CSV and passes it to Utils.SendEmail as the body, with a
 * subject naming the player and the current date.
 */
using System;
using SaveSystem;
using Tools;
using UITools;
using UnityEngine;

public class PlayerStatsExporterButton : BasicButton
{
    [SerializeField]
    private LearningWordsSaveDataHolder _learningWordSavedData;

    [SerializeField]
    private CharacterNameSavedDataHolder _playerNameSavedData;

    [SerializeField]
    private JapaneseWordDictionary _japaneseDictionary;

    protected override void ClickAction()
    {
        ExportStats();
    }

    private void ExportStats()
    {
        string result = WordStatsCSVGenerationUtils.GenerateWordStatsCSV(_learningWordSavedData, _japaneseDictionary);
        // This is the UTC date in the current culture's short format, so its layout varies with
        // the device locale.
        string date = DateTime.UtcNow.ToShortDateString();
        string playerName = _playerNameSavedData.CharacterName;
        string subject = $"[Wagotabi Stats] Stats of {playerName} - {date}";
        Utils.SendEmail("", subject, result);
    }
}
