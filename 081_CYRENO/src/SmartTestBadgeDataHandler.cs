/*
 * Keeps a badge showing how many smart-test missions are needed to review today's due words. The
 * count is recomputed on due-date changes, when initialisation is done, when the
 * questions-per-test option changes, on a timer and when the app regains focus.
 */
using Badges;
using Tools.Extensions;
using UniRx;
using UnityEngine;

public class SmartTestBadgeDataHandler : MonoBehaviour
{
    private const long RefreshDelaySeconds = 600;
    [SerializeField] private SimpleBadgeData _badgeData;
    [SerializeField] private LearningWordsSaveDataHolder _savedWordData;
    [SerializeField] private SRSData _srsData;

    private void Start()
    {
        _savedWordData.OnDueDateChanged.ThrottleFrame(1).Subscribe(_ => RefreshValue()).AddTo(gameObject);
        _savedWordData.InitDone.Subscribe(_ => RefreshValue()).AddTo(gameObject);
        GameOptions.Instance.TestQuestionNumber.Property.Subscribe(_ => RefreshValue()).AddTo(gameObject);
        // The 600-second base delay is divided by the SRS multiplier, so a multiplier of 2
        // refreshes every 300 seconds.
        float refreshDelay = RefreshDelaySeconds / _srsData.Multiplier;
        InvokeRepeating(nameof(RefreshValue), refreshDelay, refreshDelay);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            RefreshValue();
        }
    }

    private void RefreshValue()
    {
        int remainingNumber = _savedWordData.GetWordsToReviewTodayTotalCount();
        // Missions round up: 25 words to review with 10 questions per test give 2.5, shown as 3.
        int missions = Mathf.CeilToInt(remainingNumber / (float)GameOptions.Instance.TestQuestionNumber.Value);
        _badgeData.SetValue(missions, false);
    }
}
