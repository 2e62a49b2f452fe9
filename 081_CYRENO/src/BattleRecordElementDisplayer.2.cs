/*
 * Switches a list element between its locked and unlocked content, based on whether its container
 * holds a battle and a saved record.
 */
using UniRx;
using UnityEngine;

public class BattleRecordElementDisplayer : MonoBehaviour
{
    [SerializeField]
    private GameObject _unlockedContent;
    [SerializeField]
    private GameObject _lockedContent;

    private void Awake()
    {
        var data = GetComponentInParent<BattleRecordDataContainer>();

        // CombineLatest re-evaluates when either property changes; both emit their current values
        // on subscribe, so the state is set right away.
        data.BattleData
            .CombineLatest(data.BattleSavedData, (battle, save) => (battle != null, save != null))
            .Subscribe(t => Refresh(t.Item1, t.Item2))
            .AddTo(gameObject);
    }

    private void Refresh(bool hasBattle, bool isUnlocked)
    {
        // With no battle (an empty slot) both are hidden; a battle without saved data shows the
        // lock.
        ShowLock(!isUnlocked && hasBattle);
        ShowUnlocked(hasBattle && isUnlocked);
    }

    private void ShowLock(bool show)
    {
        _lockedContent.SetActive(show);
    }

    private void ShowUnlocked(bool show)
    {
        _unlockedContent.SetActive(show);
    }
}
