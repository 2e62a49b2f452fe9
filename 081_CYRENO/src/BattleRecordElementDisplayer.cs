/*
 * Shows either the locked or the unlocked content of a record element, based on whether the parent
 * container holds a battle and a saved record.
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
        BattleRecordDataContainer container = GetComponentInParent<BattleRecordDataContainer>();

        // Both reactive properties replay their current values, so CombineLatest emits once at
        // subscription and again after each change to either one.
        Observable.CombineLatest(container.BattleData, container.BattleSavedData, (battle, save) => (battle != null, save != null)).Subscribe(t =>
        {
            Refresh(t.Item1, t.Item2);
        })
        .AddTo(gameObject);
    }

    /// <summary>
    /// No battle hides both contents. A battle without a saved record shows the locked content, and
    /// a battle with a saved record shows the unlocked content.
    /// </summary>
    private void Refresh(bool hasBattle, bool isUnlocked)
    {
        ShowLock(!isUnlocked & hasBattle);
        ShowUnlocked(hasBattle & isUnlocked);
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
