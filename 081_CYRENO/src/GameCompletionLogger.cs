/*
 * Logs a GameCompletion analytics event with a coarse play-time range when the end-game cutscene
 * is marked as seen. The saved total duration is checked against upper bounds in ascending order,
 * so the first bound it does not exceed names the range.
 */
using System;
using Analytics;
using SceneTools.CutScene;
using UniRx;
using UnityEngine;

public class GameCompletionLogger : MonoBehaviour
{
    [SerializeField] private CutSceneData _endGameCutScene;
    [SerializeField] private CutSceneSavedDataHolder _cutSceneSavedData;
    [SerializeField] private SaveSystem.GameDurationSavedDataHolder _gameDuration;

    void Start()
    {
        // Only the seen event for the end-game cutscene's tag counts, and other cutscenes are
        // filtered out.
        _cutSceneSavedData.OnCutSceneSeen.Where(c => c == _endGameCutScene.Tag)
            .Subscribe(_ => OnGameCompleted()).AddTo(gameObject);
    }

    private void OnGameCompleted()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("GameCompletion",GetPlayTimeRangeString());
    }

    private string GetPlayTimeRangeString()
    {
        TimeSpan duration = _gameDuration.Duration;
        // Bounds are inclusive: exactly 30 minutes gives -30min, and exactly one hour gives
        // 30min-1h.
        if (duration.TotalMinutes <= 30d)
        {
            return "-30min";
        }

        if (duration.TotalHours <= 1d)
        {
            return "30min-1h";
        }

        // A 90-minute game has TotalHours 1.5 and stops here with 1h-2h.
        if (duration.TotalHours <= 2d)
        {
            return "1h-2h";
        }

        if (duration.TotalHours <= 3d)
        {
            return "2h-3h";
        }

        if (duration.TotalHours <= 4d)
        {
            return "3h-4h";
        }
        
        if (duration.TotalHours <= 5d)
        {
            return "4h-5h";
        }
        
        if (duration.TotalHours <= 6d)
        {
            return "5h-6h";
        }
        
        if (duration.TotalHours <= 7d)
        {
            return "6h-7h";
        }
        
        if (duration.TotalHours <= 8d)
        {
            return "7h-8h";
        }
        
        if (duration.TotalHours <= 9d)
        {
            return "8h-9h";
        }
        
        if (duration.TotalHours <= 10d)
        {
            return "9h-10h";
        }

        // Past ten hours the ranges widen: 12 hours falls in 10h-15h, and 25 hours in 20h-30h.
        if (duration.TotalHours <= 15d)
        {
            return "10h-15h";
        }
        
        if (duration.TotalHours <= 20d)
        {
            return "15h-20h";
        }
        
        if (duration.TotalHours <= 30d)
        {
            return "20h-30h";
        }
        
        if (duration.TotalHours <= 40d)
        {
            return "30h-40h";
        }
        
        if (duration.TotalHours <= 50d)
        {
            return "40h-50h";
        }
        
        // Anything over 50 hours, such as 50.5, lands here.
        return "+50h";
    }
}
