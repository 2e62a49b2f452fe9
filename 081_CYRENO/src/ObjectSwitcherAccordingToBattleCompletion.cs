/*
 * Shows _completedObject once the given battle has been won and _notCompletedObject before that.
 * The state is read from saved data in Awake. If the battle is not yet won, a listener can be set
 * up to swap the objects when a successful result for this battle arrives.
 */
using UniRx;
using UnityEngine;

public class ObjectSwitcherAccordingToBattleCompletion : MonoBehaviour
{
    [SerializeField]
    private GameObject _notCompletedObject;
    [SerializeField]
    private GameObject _completedObject;
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleData _battle;
    [SerializeField] private bool _dontListenToBattleEvents;

    void Awake()
    {
        if (_battleSavedData.HasWonBattle(_battle))
        {
            Switch(true);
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
                        Switch(true);
                    }
                })
                .AddTo(gameObject);
        }
        
        // This is the starting state for a battle that is not yet won. Only a later success for
        // this exact battle switches it to the completed object.
        Switch(false);
    }

    private void Switch(bool hasWon)
    {
        _completedObject.SetActive(hasWon);
        _notCompletedObject.SetActive(!hasWon);
    }
}
