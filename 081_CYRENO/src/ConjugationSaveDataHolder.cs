/*
 * Keeps the set of unlocked conjugation forms and saves it as JSON through the base class by
 * storing each form's Key. New unlocks are announced on the OnUnlocked stream. Lookups go either
 * by unlockable form or by form data plus entry type through the _allConjugatedForms catalogue,
 * and the same catalogue maps saved keys back to forms on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Conjugation")]
public class ConjugationSaveDataHolder : JsonBasedSaveData<SerializableConjugationSaveData>
{
    [SerializeField]
    private UnlockableConjugationFormArrayData _allConjugatedForms;
    private readonly Subject<UnlockableConjugationForm> _onUnlocked = new();
    public IObservable<UnlockableConjugationForm> OnUnlocked => _onUnlocked;
    private readonly HashSet<UnlockableConjugationForm>  _unlocked = new();
    public int                           Count => _unlocked.Count;
    public HashSet<UnlockableConjugationForm> GetUnlockedFormsForTest()
        => _unlocked.Where(f => f.IsElligibleForTests)
                    .ToHashSet();

    public HashSet<UnlockableConjugationForm> GetUnlockedFormsForType(
        ConjugableEntryType type,
        bool                onlyElligibleForTest
    ) => _unlocked.Where(f => f.ConjugableType == type && (!onlyElligibleForTest || f.IsElligibleForTests))
                  .ToHashSet();


    /// <summary>
    /// Does nothing for a form that is already unlocked, so OnUnlocked fires once per form. Pass
    /// save false to unlock several forms and save once afterwards.
    /// </summary>
    public void Unlock(UnlockableConjugationForm conjugationForm, bool save = true)
    {
        if (IsUnlocked(conjugationForm))
            return;

        _unlocked.Add(conjugationForm);
        _onUnlocked.OnNext(conjugationForm);
        if (save)
            Save();
    }

    public bool IsUnlocked(UnlockableConjugationForm conjugationForm)
        => _unlocked.Contains(conjugationForm);

    public bool IsUnlocked(ConjugationFormData conjugationForm, ConjugableEntryType type)
    {
        // A form-and-type pair that is not in the catalogue counts as locked.
        var form = _allConjugatedForms.GetConjugationForm(conjugationForm, type);
        if (form == null)
            return false;

        return _unlocked.Contains(form);
    }

    public bool IsUnlocked(ConjugatedEntry conjugatedEntry)
        => IsUnlocked(
            conjugatedEntry.Form,
            conjugatedEntry.Type
        );

    public override void Load(SerializableConjugationSaveData data)
    {
        // Missing data or a null key array loads the default content instead of an empty set.
        if (data?.V == null)
        {
            LoadDefaultData();
            return;
        }
        
        // Adds to the current set without clearing it and without emitting OnUnlocked. Keys not
        // found in the catalogue are dropped, and repeated keys collapse in the set.
        foreach (var form in data.V)
        {
            var conjugatedForm = _allConjugatedForms.Value.FirstOrDefault(f => f.Key == form);
            if (conjugatedForm == null)
                continue;
            _unlocked.Add(conjugatedForm);
        }
    }

    /// <summary>
    /// The key order follows the set's enumeration and carries no meaning.
    /// </summary>
    protected override SerializableConjugationSaveData ToSerializableData()
        => new ()
        {
            V = _unlocked.Select(f => f.Key).ToArray()
        };

    protected override void ClearContent()
        => _unlocked.Clear();
}
