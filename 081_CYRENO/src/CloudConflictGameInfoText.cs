/*
 * Fills a text with a summary of one side of the pending cloud save conflict: last location and
 * total played time. On each enable it reads the current conflict and, depending on _isLocalFiles,
 * reads the played-time and scene-tag records either from the local save folder or from the cloud
 * archive. A missing source or played-time record yields an empty string, while a missing or
 * unknown location yields "??".
 */
using System;
using Localization;
using SaveSystem;
using SceneTools;
using TextTools;
using Tools;
using ZipTools;

public class CloudConflictGameInfoText : BasicText
{
    [UnityEngine.SerializeField] private bool _isLocalFiles;
    [UnityEngine.SerializeField] private BaseCloudSaveData _cloudSaveData;

    [UnityEngine.Header("Game save informations")]
    [UnityEngine.SerializeField] private GameDurationSavedDataHolder _playedTimeSavedData;
    [UnityEngine.SerializeField] private SceneTagSaveData _sceneSavedData;
    [UnityEngine.SerializeField] private LocationDataList _locations;

    [UnityEngine.Header("Texts")]
    [UnityEngine.SerializeField] private GameText _gamePlayedTimeText;
    [UnityEngine.SerializeField] private LanguageVariable _currentLanguage;

    private void OnEnable()
    {
        CloudConflictData conflictData = _cloudSaveData.CurrentConflict;
        // Read on every enable, so reopening the panel reflects whatever conflict is current then.
        SetText(_isLocalFiles
            ? GetLocalText(conflictData.LocalFile.SaveFolder)
            : GetCloudText(conflictData.CloudArchive)
       );
    }

    private string GetLocalText(string saveDirectory)
    {
        // No folder, or no existing slot for it, leaves the text empty instead of reading save
        // data.
        if (string.IsNullOrEmpty(saveDirectory) || !SaveStorage.Current.SaveSlotExists(saveDirectory))
        {
            return "";
        }

        return GetPlayedTimeText(
            _playedTimeSavedData.ReadData(saveDirectory),
            _sceneSavedData.ReadData(saveDirectory));
    }

    private string GetCloudText(CloudArchive cloudArchive)
    {
        if (cloudArchive == null)
        {
            return "";
        }

        return GetPlayedTimeText(
            _playedTimeSavedData.ReadDataFromArchive(cloudArchive),
            _sceneSavedData.ReadDataFromArchive(cloudArchive));
    }

    private string GetPlayedTimeText(SerializableGameDurationSavedData playedSave, SerializableSceneTagSaveData sceneData)
    {
        if (playedSave == null)
        {
            return "";
        }

        // Stored seconds become a TimeSpan formatted for the current language and bolded; for
        // example 3600 becomes a one-hour duration.
        string time = TimeSpan.FromSeconds(playedSave.D).ToLocalizedString(_currentLanguage.Value).Bold();
        string location = GetLocationText(sceneData);
        var result = new System.Text.StringBuilder();

        // GetLocationText returns "??" rather than empty when the location is unknown, so that
        // case still prefixes "??, " before the played time.
        if (!string.IsNullOrEmpty(location))
        {
            result.Append(location);
            result.Append(", ");
        }

        result.Append($"{_gamePlayedTimeText} ({time})");

        return result.ToString();
    }

    private string GetLocationText(SerializableSceneTagSaveData sceneData)
    {
        if (sceneData == null)
        {
            return "??";
        }

        string scene = sceneData.Scene;
        LocationData location = _locations.GetLocationFromSceneTag(scene);

        if (location == null)
        {
            return "??";
        }

        return location.GetLocationName(true);
    }
}
