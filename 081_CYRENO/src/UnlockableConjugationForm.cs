/*
 * Defines three ScriptableObject assets for conjugation data. One is a politeness level with a
 * key, name, level and sentence-display flag; another is an unlockable form pairing a
 * ConjugationFormData with a ConjugableEntryType. The third is an array holder that finds the
 * unlockable form matching a given form and type.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Politness Level")]
public class PolitnessLevel : ScriptableObject
{
    [SerializeField] private string _key = null;
    [SerializeField] private GameText _name = null;
    [SerializeField] private bool _showInSentences = true;
    [SerializeField] private int _level = 0;

    /// <summary>
    /// Converts the serialized GameText to a string on each call.
    /// </summary>
    public string GetName()
    {
        return (string)_name;
    }
    public string Key => _key;
    public bool ShowInSentences => _showInSentences;
    public int Level => _level;
}

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Unlockable Conjugation Form")]
public class UnlockableConjugationForm : ScriptableObject, IKey, ILessonTopic
{
    [SerializeField] private string _key = null;
    [SerializeField]
    [Tooltip("If not unlockable, will not appear in the game.")]
    private bool _isUnlockable = true;
    [SerializeField] private bool _elligibleForTest = true;
    [SerializeField] private ConjugationFormData _conjugationForm = null;
    [SerializeField] private ConjugableEntryType _conjugableType;
    public string Key => _key;
    public ConjugableEntryType ConjugableType => _conjugableType;
    public ConjugationFormData Form => _conjugationForm;
    public bool IsUnlockable => _isUnlockable;
    public bool IsElligibleForTests => _elligibleForTest;
}

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Unlockable Conjugation Form Data List")]
public class UnlockableConjugationFormArrayData : StaticDataHolder<UnlockableConjugationForm[]>
{
    public UnlockableConjugationForm GetConjugationForm(ConjugationFormData conjugatedForm, ConjugableEntryType type)
    {
        // Type and form must both match; the first match in array order wins, and null is returned
        // when nothing matches.
        return Value.FirstOrDefault(c => c.ConjugableType == type && c.Form == conjugatedForm);
    }

    public UnlockableConjugationForm GetConjugationForm(ConjugatedEntry conjugatedEntry)
    {
        // Looks up by the entry's Form and Type, so conjugatedEntry must not be null.
        return GetConjugationForm(conjugatedEntry.Form, conjugatedEntry.Type); 
    }
}
