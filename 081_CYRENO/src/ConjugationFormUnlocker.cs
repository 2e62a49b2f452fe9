/*
 * Trigger target that unlocks one conjugation form in the save data and reports no effect once
 * that form is unlocked.
 */
using Ralvizo.Tools;
using UnityEngine;

public class ConjugationFormUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField] private ConjugationSaveDataHolder _saveData;
    [SerializeField] private UnlockableConjugationForm _conjugationFormData;

    public bool HasNoEffect() => _saveData.IsUnlocked(_conjugationFormData);

    public void Trigger(GameObject source)
    {
        _saveData.Unlock(_conjugationFormData, true);
    }
}
