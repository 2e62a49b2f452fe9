/*
 * Fires its trigger once the assigned hanko is unlocked, or at once in Start when it is already
 * unlocked and the flag is set.
 */
using Tools;
using UniRx;
using UnityEngine;

internal sealed class TriggerAfterHankoUnlocked : BaseTrigger
{
    [SerializeField] private HankoData _hanko;
    [SerializeField] private HankoSavedDataHolder _savedData;
    [SerializeField] private bool _triggerOnStartIfUnlocked;

    private void Start()
    {
        if (_triggerOnStartIfUnlocked && _savedData.IsUnlocked(_hanko))
        {
            Trigger(null);
            return;
        }

        // Matches by asset reference, whereas the save holder checks keys; Take(1) ends the
        // subscription after the first match.
        _savedData.OnHankoUnlocked
            .Where(s => s == _hanko)
            .Take(1)
            .Subscribe(_ => Trigger(null))
            .AddTo(gameObject);
    }
}
