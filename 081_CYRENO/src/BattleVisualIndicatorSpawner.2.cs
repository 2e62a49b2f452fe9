/*
 * Base spawner for a marker over a battle starter. It spawns the prefab as a child when the
 * subclass check allows it, and destroys it once a battle matching this starter's data is won.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(BattleStarter))]
public abstract class BattleVisualIndicatorSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject _indicatorPrefab;

    private GameObject _indicator;

    protected BattleData _battle;

    protected virtual void Awake()
    {
        _battle = GetComponent<BattleStarter>().GetBattleData();

        BattleEvents.Instance.LastBattle
            .Where(b => b != null && b.Battle == _battle && b.HasWon)
            .Subscribe(_ => DestroyIndicator())
            .AddTo(gameObject);
    }

    private void Start()
    {
        TryToShowIndicator();
    }

    protected void TryToShowIndicator()
    {
        if (CanDisplayIndicator())
        {
            SpawnIndicatorIfNeeded();
        }
    }

    protected virtual bool CanDisplayIndicator()
    {
        return true;
    }

    private void SpawnIndicatorIfNeeded()
    {
        // Keeps at most one indicator. After Destroy, Unity's overloaded null check lets a later
        // call spawn a new one.
        if (_indicator != null)
        {
            return;
        }

        _indicator = Instantiate(_indicatorPrefab, transform);

        _indicator.GetComponent<BattleVisualIndicator>().Init();
    }

    private void DestroyIndicator()
    {
        if(_indicator != null)
        {
            Destroy(_indicator);
        }
    }
}
