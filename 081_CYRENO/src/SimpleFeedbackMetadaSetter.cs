/*
 * Writes diagnostic metadata into the parent survey as answers, each under a fixed label. Every
 * time the object is enabled it records the version, player position, loaded scenes, quest, player
 * ids, playtime, device, beta and demo flags, and language. Each value is read from its source at
 * that moment and stored as a string.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quests;
using System.Globalization;
using PlayFabHelper;
using Tools;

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
    private const string BackendId = "BackendId";


    [SerializeField] private QuestSaveDataHolder _questSavedData = default;
    [SerializeField] private SaveSystem.GameDurationSavedDataHolder _gameDuration = default;
    [SerializeField] private Tools2D.PlayerPositionSavedDataHolder _playerPosition = default;
    [SerializeField] private SaveSystem.PlayerIdSavedData _playerId = default;
    [SerializeField] private Localization.LanguageVariable _currentLanguage = default;
    /// <summary>
    /// The survey container is taken from a parent. Awake must find it before OnEnable fills it.
    /// </summary>
    private Survey.SurveyDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<Survey.SurveyDataContainer>();
    }

    /// <summary>
    /// This runs on every enable, so reopening the form records fresh values and overwrites the
    /// earlier answers.
    /// </summary>
    void OnEnable()
    {
        SetMetadata();
    }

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
        bool isBeta = Utils.IsBeta();
        // bool.ToString produces "True" or "False".
        _data.AnswerQuestion(IsBetaLabel, isBeta.ToString());
    }

    private void FillIsDemo()
    {
        bool isDemo = Utils.IsDemo();
        _data.AnswerQuestion(IsDemoLabel, isDemo.ToString());
    }

    private void FillVersion()
    {
        _data.AnswerQuestion(VersionLabel, Application.version);
    }

    private void FillBackendId()
    {
        // This is the id the backend service holds for the player, separate from the locally saved
        // player id.
        string backendId = PlayFabHelper.PlayFabManager.Instance.PlayerId;
        _data.AnswerQuestion(BackendId, backendId);
    }

    private void FillQuest()
    {
        var questData = _questSavedData.CurrentQuest.Value;
        var questState = _questSavedData.CurrentObjective.Value;

        // The format is quest key, underscore, objective key. A missing part is written as the
        // text "null", for example "null_null" when there is no quest.
        string questToSend = (questData == null ? "null" : questData.Key) + "_" + (questState == null ? "null" : questState.Key);

        _data.AnswerQuestion(QuestLabel, questToSend);
    }

    private void FillScene()
    {
        // Every loaded scene is listed, not only the active one, joined by commas, for example
        // "Main,UI".
        int count = SceneManager.sceneCount;
        string[] scenes = new string[count];
        for (int i = 0; i < count; i++)
        {
            scenes[i] = SceneManager.GetSceneAt(i).name;
        }

        _data.AnswerQuestion(SceneLabel, string.Join(",", scenes));
    }

    private void FillPlayerPosition()
    {
        var pos = _playerPosition.PlayerWordPosition;

        // The invariant culture keeps the decimal separator a dot whatever the device locale, with
        // two decimals.
        string answer = pos.ToString("0.00", CultureInfo.InvariantCulture);
        _data.AnswerQuestion(PositionLabel, answer);
    }

    private void FillPlayerId()
    {
        _data.AnswerQuestion(PlayerIdLabel, _playerId.Id);
    }

    private void FillPlaytime()
    {
        // The duration is formatted as hours, minutes and seconds separated by colons, using the
        // invariant culture.
        _data.AnswerQuestion(PlaytimeLabel, _gameDuration.Duration.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture));
    }

    private void FillDeviceInfo()
    {
        string device = SystemInfo.deviceModel;
        string os = SystemInfo.operatingSystem;

        // The value is written as operating system, a vertical bar, then device model.
        _data.AnswerQuestion(DeviceLabel, $"{os}|{device}");
    }

    private void FillLanguage()
    {
        string currentLanguageKey = _currentLanguage.Value.Key;

        _data.AnswerQuestion(LanguageLabel, currentLanguageKey);
    }
}
