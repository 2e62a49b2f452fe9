/*
 * Writes diagnostic metadata into the survey data container on a parent each time the object is
 * enabled. Quest progress, app version, position, loaded scenes, IDs, playtime, device, build
 * flags and language each become a string answer under a fixed label through AnswerQuestion. Unity
 * runs Awake before OnEnable, so the container is found before the first fill. Each re-enable
 * answers the same labels again with current values.
 */
using Tools;
using PlayFabHelper;
using Quests;
using SaveSystem;
using Survey;
using System;
using System.Globalization;
using Tools2D;
using Localization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimpleFeedbackMetadaSetter : MonoBehaviour
{
    private const string VersionLabel = "Version";
    private const string PositionLabel = "Position";
    private const string SceneLabel = "Scene";
    private const string QuestLabel = "Quest";
    private const string PlayerIdLabel = "PlayerId";
    private const string DeviceLabel = "Device";
    private const string PlaytimeLabel = "Playtime";
    private const string IsBetaLabel = "IsBeta";
    private const string IsDemoLabel = "IsDemo";
    private const string LanguageLabel = "Language";
    /// <summary>
    /// Unlike the other labels this constant has no Label suffix, but it is used the same way as a
    /// question key.
    /// </summary>
    private const string BackendId = "BackendId";

    [SerializeField]
    private QuestSaveDataHolder _questSavedData;
    [SerializeField]
    private GameDurationSavedDataHolder _gameDuration;
    [SerializeField]
    private PlayerPositionSavedDataHolder _playerPosition;
    [SerializeField]
    private PlayerIdSavedData _playerId;
    [SerializeField]
    private LanguageVariable _currentLanguage;

    private SurveyDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<SurveyDataContainer>();
    }

    private void OnEnable()
    {
        SetMetadata();
    }

    /// <summary>
    /// Each fill is independent and answers its own label, so their order does not change the
    /// stored values.
    /// </summary>
    private void SetMetadata()
    {
        FillQuest();
        FillVersion();
        FillPlayerPosition();
        FillScene();
        FillPlayerId();
        FillPlaytime();
        FillDeviceInfo();
        FillIsBeta();
        FillIsDemo();
        FillLanguage();
        FillBackendId();
    }

    private void FillIsBeta()
    {
        // bool.ToString yields "True" or "False".
        var response = Utils.IsBeta();
        _data.AnswerQuestion(IsBetaLabel, response.ToString());
    }

    private void FillIsDemo()
    {
        var response = Utils.IsDemo();
        _data.AnswerQuestion(IsDemoLabel, response.ToString());
    }

    private void FillVersion()
    {
        _data.AnswerQuestion(VersionLabel, Application.version);
    }

    private void FillBackendId()
    {
        // Uses the player ID held by the PlayFab manager singleton, separate from the saved player
        // ID written under PlayerId.
        var id = PlayFabManager.Instance.PlayerId;
        _data.AnswerQuestion(BackendId, id);
    }

    private void FillQuest()
    {
        var currentQuest = _questSavedData.CurrentQuest.Value;
        var currentObjective = _questSavedData.CurrentObjective.Value;
        // A missing quest or objective is written as the text "null". For example, quest key "Q1"
        // with no objective gives "Q1_null".
        var response = $"{(currentQuest == null ? "null": currentQuest.Key)}_{(currentObjective == null ? "null" : currentObjective.Key)}";
        _data.AnswerQuestion(QuestLabel, response);
    }

    private void FillScene()
    {
        // sceneCount counts every loaded scene, so additively loaded scenes appear too, joined by
        // commas in load-list order, for example "Main,UI".
        var numSceneLoaded = SceneManager.sceneCount;
        var sceneNames = new string[numSceneLoaded];

        for (var i = 0; i < numSceneLoaded; i++)
        {
            sceneNames[i] = SceneManager.GetSceneAt(i).name;
        }

        _data.AnswerQuestion(SceneLabel, string.Join(",", sceneNames));
    }

    private void FillPlayerPosition()
    {
        var position = _playerPosition.PlayerWordPosition;
        // The fixed "0.00" format with the invariant culture gives two decimals and a dot
        // separator whatever the device locale, so 3.14159 becomes "3.14".
        var response = position.ToString("0.00", CultureInfo.InvariantCulture);
        _data.AnswerQuestion(PositionLabel, response);
    }

    private void FillPlayerId()
    {
        _data.AnswerQuestion(PlayerIdLabel, _playerId.Id);
    }

    private void FillPlaytime()
    {
        // The escaped colons keep the separators literal. A duration of 1 hour, 2 minutes and 3
        // seconds is written as "01:02:03".
        _data.AnswerQuestion(PlaytimeLabel, (_gameDuration.Duration).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture));
    }

    private void FillDeviceInfo()
    {
        var model = SystemInfo.deviceModel;
        var os = SystemInfo.operatingSystem;
        // The OS and the model are joined with a pipe, OS first.
        _data.AnswerQuestion(DeviceLabel, os + "|" + model);
    }

    private void FillLanguage()
    {
        var languageKey = _currentLanguage.Value.Key;
        _data.AnswerQuestion(LanguageLabel, languageKey);
    }
}
