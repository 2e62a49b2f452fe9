/*
 * Opens the battle screen and starts a battle on the sibling data container, then finishes that
 * battle once the screen leaves the UI stack.
 */
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BattleDataContainer))]
[RequireComponent(typeof(ScreenFactory))]
public class BattleManager : Singleton<BattleManager>
{
    [SerializeField] private UIScreen _battleScreen;
    private BattleDataContainer _data;
    private readonly SerialDisposable _screenStateDisposable = new SerialDisposable();

    protected override bool Awake()
    {
        if (!base.Awake())
        {
            return false;
        }
        
        _data = GetComponent<BattleDataContainer>();
        _screenStateDisposable.AddTo(gameObject);
        return true;
    }

    public void StartBattle(BattleData battleData)
    {
        if (_data.IsRunning)
        {
            // A call made while a battle is already running is ignored, so the running battle and
            // its watcher stay in place.
            return;
        }
        _battleScreen.Open();
        _data.StartBattle(battleData, _battleScreen);
        // Assigning to the SerialDisposable disposes the previous battle's watcher, and Take(1)
        // ends the battle the first time the screen is out of the stack.
        _screenStateDisposable.Disposable = _battleScreen.IsInStack
            .Where(isInStack => !isInStack)
            .Take(1).Subscribe(_ => _data.FinishBattle());
    }
}
