/*
 * Triggerable that unlocks one conjugation form in the save data. It reports no effect when that
 * form is already unlocked.
 */
using Tools;
using UnityEngine;

public class ConjugationFormUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField] private ConjugationSaveDataHolder _saveData;
    [SerializeField] private UnlockableConjugationForm _conjugationFormData;

    public bool HasNoEffect()
    {
        return _saveData.IsUnlocked(_conjugationFormData);
    }

    public void Trigger(GameObject source)
    {
        _saveData.Unlock(_conjugationFormData, true);
    }
}
