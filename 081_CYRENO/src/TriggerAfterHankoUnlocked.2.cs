/*
 * Fires this trigger once when a given hanko is unlocked. If the option is set and the hanko is
 * already unlocked, it fires right away at Start instead.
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

        // Compares the asset reference rather than the key, and stops after the first match.
        _savedData.OnHankoUnlocked.Where(s => s == _hanko).Take(1).Subscribe(_ => Trigger(null)).AddTo(gameObject);
    }
}
