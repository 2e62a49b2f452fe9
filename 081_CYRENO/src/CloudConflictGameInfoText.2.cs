/*
 * Builds the summary line for one side of a cloud save conflict. On enable it picks either the
 * local save folder or the temporary folder holding the downloaded cloud files. It reads the
 * played-time and scene save data from that folder and sets the text to an optional location name,
 * followed by the localized played-time label and the bold duration. A missing folder or
 * unreadable duration data gives an empty text.
 */
using System;
using System.IO;
using System.Text;
using Localization;
using SaveSystem;
using SceneTools;
using TextTools;
using Tools;
using UnityEngine;

public class CloudConflictGameInfoText : BasicText
{
    /// <summary>
    /// True describes the local save folder of the current conflict; false describes the temporary
    /// local copy of the cloud files.
    /// </summary>
    [SerializeField] private bool _isLocalFiles;
    [SerializeField] private BaseCloudSaveData _cloudSaveData;
    [Header("Game save informations")]
    [SerializeField] private GameDurationSavedDataHolder _playedTimeSavedData;
    [SerializeField] private SceneTagSaveData _sceneSavedData;
    [SerializeField] private LocationDataList _locations;
    [Header("Texts")]
    [SerializeField] private GameText _gamePlayedTimeText;

    private void OnEnable()
    {
        var saveDirectory = _isLocalFiles
            ? _cloudSaveData.CurrentConflict.LocalFile.SaveFolder
            : _cloudSaveData.CurrentConflict.CloudFilesTemporaryLocalFolder;
            
        SetText(GetText(saveDirectory));
    }

    private string GetText(string saveDirectory)
    {
        if (string.IsNullOrEmpty(saveDirectory) || !Directory.Exists(saveDirectory))
            return "";
        
        return GetPlayedTimeText(saveDirectory) ?? "";
    }

    private string GetPlayedTimeText(string saveDirectory)
    {
        var gameDurationData = _playedTimeSavedData.ReadData(saveDirectory);
        if (gameDurationData == null)
            return "";

        // D is read as seconds. For example, 3725 becomes a TimeSpan of 1:02:05 before localized
        // formatting.
        var playedTime = TimeSpan.FromSeconds(gameDurationData.D);
        var playedTimeFormattedText = playedTime.ToLocalizedString().Bold();
        var locationText = GetLocationText(saveDirectory);
        var builder = new StringBuilder();
        // GetLocationText returns "??" rather than an empty string when scene or location data is
        // missing, so the prefix and comma still appear in that case. Only a location name that is
        // itself empty drops them.
        if (!string.IsNullOrEmpty(locationText))
        {
            builder.Append(locationText);
            builder.Append(", ");
        }
            
        builder.Append($"{_gamePlayedTimeText} ({playedTimeFormattedText})");
        return builder.ToString();
    }

    private string GetLocationText(string saveDirectory)
    {
        var sceneData = _sceneSavedData.ReadData(saveDirectory);
        if (sceneData == null)
            return "??";
            
        var sceneTag = sceneData.Scene;
        var locationData = _locations.GetLocationFromSceneTag(sceneTag);
        if (locationData == null)
            return "??";
            
        return locationData.GetLocationName(true);
    }
}
