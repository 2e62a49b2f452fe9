/*
 * Drives one battle's lifecycle on top of a sibling TestDataContainer and publishes the current
 * battle and its state as reactive properties. The state moves from NotStarted through Started,
 * Introduction and Test to EndDialogue, which is set when the test-finished event arrives.
 * FinishBattle then returns the state to NotStarted and closes the battle screen. A per-battle
 * record tracks whether any attempt at the same battle was won, so a later loss on retry does not
 * erase an earlier win.
 */
using Tools;
using UniRx;
using UnityEngine;
using UIFlow;

[RequireComponent(typeof(TestDataContainer))]
public class BattleDataContainer : MonoBehaviour
{
    public BattleData BattleData => _battleDataProp.Value;
    public IReadOnlyReactiveProperty<BattleData> BattleDataProp => _battleDataProp;
    public IReadOnlyReactiveProperty<BattleState> BattleStateProp => _battleStateProp;

    public BattleTest CurrentTest => (BattleTest)_testDataContainer.CurrentTest.Value;

    public bool HasWon { get; private set; } = false;
    public bool IsRunning => _battleStateProp.Value != BattleState.NotStarted;

    private readonly ReactiveProperty<BattleData> _battleDataProp = new();
    private readonly ReactiveProperty<BattleState> _battleStateProp = new(BattleState.NotStarted);
    private TestDataContainer _testDataContainer;
    private BattleVictoryData _bestCurrentVictoryData = null;
    private UIScreen _battleScreen;

    private void Awake()
    {
        _testDataContainer = GetComponent<TestDataContainer>();
        _testDataContainer.OnTestFinished.Subscribe(OnTestFinished).AddTo(gameObject);
    }

    private void OnTestFinished(LanguageTest test)
    {
        // A null test counts as a loss.
        HasWon = test != null && !((BattleTest)test).IsFailed();
        RefreshBestVictoryDataIfNeeded(HasWon);
        SetState(BattleState.EndDialogue);
    }

    private void RefreshBestVictoryDataIfNeeded(bool hasWon)
    {
        // The record is replaced whenever the battle differs from the one it tracks. For the same
        // battle it only upgrades from lost to won, so a win followed by a lost retry still
        // reports a win.
        if (_bestCurrentVictoryData == null || _bestCurrentVictoryData.Battle != BattleData)
        {
            _bestCurrentVictoryData = new BattleVictoryData(BattleData, hasWon);
            return;
        }
        if (!_bestCurrentVictoryData.HasWon && hasWon)
        {
            _bestCurrentVictoryData = new BattleVictoryData(BattleData, true);
        }
    }

    public void StartBattle(BattleData battleData, UIScreen battleScreen)
    {
        // Calls are ignored while any state other than NotStarted is active.
        if (IsRunning)
        {
            return;
        }
        _battleScreen = battleScreen;
        StartBattle(battleData);
    }

    private void StartBattle(BattleData battleData)
    {
        _battleDataProp.Value = battleData;
        HasWon = false;
        RefreshBestVictoryDataIfNeeded(false);
        _battleStateProp.Value = BattleState.Started;
    }

    public void RetryCurrrentBattle()
    {
        // This goes through the private overload, which skips the IsRunning check and keeps the
        // current screen. It then moves straight to the introduction.
        StartBattle(_battleDataProp.Value);
        StartIntroduction();
    }

    public void StartTest()
    {
        SetState(BattleState.Test);
        _testDataContainer.StartTest();
    }

    public void StartIntroduction()
    {
        SetState(BattleState.Introduction);
    }

    public void FleeBattle()
    {
        _testDataContainer.FinishTest();
    }

    private void SetState(BattleState state)
    {
        _battleStateProp.Value = state;
    }

    public void FinishBattle()
    {
        // Reports the best result for this battle rather than only the last attempt. _battleScreen
        // must already have been set by the public StartBattle.
        var won = _bestCurrentVictoryData != null && _bestCurrentVictoryData.HasWon;
        BattleEvents.Instance.BattleFinished(won, BattleData);
        SetState(BattleState.NotStarted);
        if (_battleScreen.IsInStack.Value)
        {
            _battleScreen.Close();
        }
    }

    record BattleVictoryData(BattleData Battle, bool HasWon);
}
