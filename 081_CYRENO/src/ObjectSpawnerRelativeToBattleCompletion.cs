/*
 * Shows or hides _content depending on whether the given battle has been won.
 * _isActiveAfterCompletion chooses whether the content appears before or after the victory. If the
 * battle is not yet won, it can listen for battle results and refresh when this battle is won.
 */
using UniRx;
using UnityEngine;

public class ObjectSpawnerRelativeToBattleCompletion : MonoBehaviour
{
    [SerializeField]
    private GameObject _content;
    [SerializeField]
    private bool _isActiveAfterCompletion;
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleData _battle;
    [SerializeField] private bool _dontListenToBattleEvents;

    void Awake()
    {
        // An already won battle cannot change state, so the view is set once and no listener is
        // added.
        if (_battleSavedData.HasWonBattle(_battle))
        {
            RefreshView();
            return;
        }

        if (!_dontListenToBattleEvents)
        {
            BattleEvents
                .Instance
                .OnBattleFinished
                .Subscribe(isSuccess =>
                {
                    if (isSuccess && BattleEvents.Instance.LastBattle.Value.Battle == _battle)
                    {
                        RefreshView();
                    }
                })
                .AddTo(gameObject);
        }
        
        // This sets the initial not-won state. The listener above only refreshes after a later
        // successful result for this exact battle.
        RefreshView();
    }

    private void RefreshView()
    {
        _content.SetActive(ShouldBeActive());
    }

    private bool ShouldBeActive()
    {
        if (!_battleSavedData.HasWonBattle(_battle))
            return !_isActiveAfterCompletion;
        
        return _isActiveAfterCompletion;
    }
}
