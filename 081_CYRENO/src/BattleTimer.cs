/*
 * Counts a battle test's time down as a fraction from 1 to 0 while the battle is in the Test
 * state. When the end dialogue starts, the countdown stops and the fraction resets to 1. When the
 * fraction runs out, the test is finished unless the RemoveTimerFromBattles option is on.
 */
using System.Collections;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BattleDataContainer))]
public class BattleTimer : MonoBehaviour
{
    private const float RefreshDeltaSec = 0.05f;

    public IReactiveProperty<float> TimeLeftPrc => _timeLeftPrc;

    private readonly ReactiveProperty<float> _timeLeftPrc = new();

    private BattleDataContainer _data;
    private float _lastRefreshTime;
    private TestDataContainer _testData;
    private bool _paused;

    private void Awake()
    {
        _data = GetComponent<BattleDataContainer>();
        _testData = GetComponent<TestDataContainer>();
        _data.BattleStateProp.Where(state => state == BattleState.Test).Subscribe(_ => { StartTimer(); }).AddTo(gameObject);
        _data.BattleStateProp.Where(state => state == BattleState.EndDialogue).Subscribe(_ => { StopTimer(); }).AddTo(gameObject);
    }

    private void StartTimer()
    {
        // Stops any earlier countdown so that only one runs at a time.
        StopAllCoroutines();
        if (_testData.CurrentTest?.Value == null)
        {
            return;
        }
        var duration = _testData.CurrentTest.Value.GetDurationSeconds();
        StartCoroutine(StartTimerRoutine(duration));
    }

    private void StopTimer()
    {
        StopAllCoroutines();
        _timeLeftPrc.Value = 1;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Resume()
    {
        _paused = false;
    }

    private IEnumerator StartTimerRoutine(float testDuration)
    {
        _paused = false;
        _lastRefreshTime = Time.time;
        _timeLeftPrc.Value = 1;
        while (true)
        {
            if (!_paused)
            {
                // Subtracts elapsed time divided by duration, so a 20-second test loses 0.0025 per
                // 0.05-second tick. Paused time is skipped rather than stored up, because the
                // reference time still advances.
                _timeLeftPrc.Value -= (Time.time - _lastRefreshTime) / testDuration;
            }
            _lastRefreshTime = Time.time;
            if (_timeLeftPrc.Value <= 0)
            {
                // With timers removed, the loop ends with the fraction at or below zero and the
                // test still running.
                if (GameOptions.Instance.RemoveTimerFromBattles.Value)
                {
                    break;
                }
                _testData.FinishTest();
                break;
            }
            yield return new WaitForSeconds(RefreshDeltaSec);
        }
    }

}
