/*
 * Pauses the battle timer found on this object or an ancestor once an answer is given, and resumes
 * it when the next question appears. This keeps the time between questions out of the countdown.
 */
using UnityEngine;
using UniRx;

public class BattleTimerPauser : MonoBehaviour
{
    private readonly SerialDisposable _disposable = new();

    private BattleTimer _timer;
    private TestDataContainer _testDataContainer;

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _timer = GetComponentInParent<BattleTimer>();
        _testDataContainer = GetComponentInParent<TestDataContainer>();
    }

    private void OnEnable()
    {
        // Skipping the current values means only new answers and questions react. Each answer
        // emits true, then false on the first question that follows.
        _disposable.Disposable = _testDataContainer.LastAnswer
            .SkipLatestValueOnSubscribe()
            .SelectMany(a => Observable
                .Return(true).Concat(
                _testDataContainer.CurrentQuestion
                    .SkipLatestValueOnSubscribe()
                    .Take(1)
                    .Select(_ => false))
            ).Subscribe(PauseTimer);
    }

    private void PauseTimer(bool pause)
    {
        if (pause)
        {
            _timer.Pause();
        }
        else
        {
            _timer.Resume();
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
